// Stand-in for the small parts of Mono.Android that TabsApp uses beside its screens: Android.OS
// (Bundle), Android.Util (Log), Android.Net (Uri), Android.Graphics, Android.Runtime (the resource
// designer and the table that reads the app's resources), the framework's Android.Resource, and
// namespaces that the app only names in a using.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ICollection<string> KeySet()
        {
            return values.Keys;
        }

        public string GetString(string key)
        {
            return values.TryGetValue(key, out var value) ? value : null;
        }

        internal void PutString(string key, string value)
        {
            values[key] = value;
        }
    }

    public class PersistableBundle
    {
    }
}

namespace Android.Util
{
    /// <summary>
    /// Prints as logcat prints a line: level, tag and message.
    /// </summary>
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            ActivityThread.Print("D/" + tag + ": " + msg);
            return 0;
        }

        public static int Debug(string tag, string format, params object[] args)
        {
            return Debug(tag, string.Format(format, args));
        }
    }
}

namespace Android.Net
{
    /// <summary>
    /// Parsing is System.Uri's; ToString gives back the string that was parsed.
    /// </summary>
    public class Uri
    {
        readonly string text;
        readonly System.Uri uri;

        Uri(string text)
        {
            this.text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out uri);
        }

        public string Scheme => uri?.Scheme;
        public string Host => uri?.Host;

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        Color(int argb)
        {
            this.argb = argb;
        }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
    }

    public class Bitmap
    {
    }

    public class Paint
    {
    }
}

namespace Android
{
    public sealed partial class Resource
    {
        public sealed class Attribute
        {
            public const int AlertDialogIcon = 0x01010355;
        }
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// Names the app's generated Resource class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    /// <summary>
    /// The app's resources: the constants of its Resource class, and the files under Resources/
    /// that they name.
    /// </summary>
    internal static class ResourceTable
    {
        internal static Assembly App;

        static Type Kind(string kind)
        {
            var designer = App.GetCustomAttribute<ResourceDesignerAttribute>();
            return App.GetType(designer.FullName + "+" + kind, true);
        }

        internal static int Id(string name)
        {
            var field = Kind("Id").GetField(name) ?? throw new InvalidOperationException("no id named " + name);
            return (int)field.GetValue(null);
        }

        internal static string Name(string kind, int value)
        {
            return Kind(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == value)?.Name;
        }

        /// <summary>
        /// Reads a reference such as "@+id/name" or "@menu/name" to its name.
        /// </summary>
        internal static string NameOf(string reference)
        {
            return reference.Substring(reference.IndexOf('/') + 1);
        }

        internal static XElement Load(string folder, string name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", folder, name + ".xml");
            if (name == null || !File.Exists(path))
            {
                throw new InvalidOperationException("Resources$NotFoundException: " + folder + " " + name);
            }
            return XDocument.Load(path).Root;
        }
    }
}

namespace Android.Media
{
    internal static class Namespace
    {
    }
}

namespace Android.Support.V7
{
    internal static class Namespace
    {
    }
}

namespace Android.Support.V7.Widget
{
    internal static class Namespace
    {
    }
}

namespace Android.Support.V4.View
{
    internal static class Namespace
    {
    }
}
