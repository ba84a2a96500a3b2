// Stand-in for Android.Views and Android.Widget of Mono.Android: the view tree that layouts
// inflate to, its widgets and Toast. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Gone = 8
    }

    public enum LayerType
    {
        None = 0,
        Hardware = 2
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsChecked { get; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }
        internal int Id { get; set; }
        internal ViewStates Visibility { get; set; } = ViewStates.Visible;

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public virtual View FindViewById(int id)
        {
            return id == Id ? this : null;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>
        /// Draws nothing, and neither does SetBackgroundColor, whereas in Android both change how
        /// the view is rendered.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public void SetBackgroundColor(Color color)
        {
        }

        /// <summary>
        /// Reads the attributes of the layout element that made this view.
        /// </summary>
        internal virtual void Inflated(XElement element)
        {
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        /// <summary>
        /// A negative index throws here, whereas Android gives null for any index out of range.
        /// </summary>
        public View GetChildAt(int index)
        {
            return index < children.Count ? children[index] : null;
        }

        internal void AddView(View child)
        {
            children.Add(child);
        }

        internal void RemoveView(View view)
        {
            children.Remove(view);
        }

        public override View FindViewById(int id)
        {
            return base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        }
    }

    public class LayoutInflater
    {
        readonly Context context;

        internal LayoutInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Builds the view tree of the layout file that the Resource.Layout constant names; each
        /// tag names its view class.
        /// </summary>
        public View Inflate(int resource, ViewGroup root)
        {
            // The root argument is ignored: the built view is returned and never attached to it,
            // whereas Android adds the tree to a non-null root and returns that root.
            return Build(ResourceTable.Load("layout", ResourceTable.Name("Layout", resource)));
        }

        View Build(XElement element)
        {
            var view = (View)Activator.CreateInstance(ViewType(element.Name.LocalName), context);
            var id = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "id");
            if (id != null)
            {
                view.Id = ResourceTable.Id(ResourceTable.NameOf(id.Value));
            }
            view.Inflated(element);
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(child));
            }
            return view;
        }

        static Type ViewType(string tag)
        {
            var names = tag.Contains('.')
                ? new[] { string.Join(".", tag.Split('.').Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1))) }
                : new[] { "Android.Widget." + tag, "Android.Webkit." + tag, "Android.Views." + tag };
            // A tag with no matching class throws InvalidOperationException here, not Android's
            // InflateException.
            return names.Select(n => typeof(View).Assembly.GetType(n)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException("InflateException: Error inflating class " + tag);
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; } = "";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public enum ToastLength
    {
        Long = 1
    }

    /// <summary>
    /// A shown toast stays until it is cancelled; showing it again while shown changes nothing.
    /// </summary>
    public class Toast
    {
        string text;
        bool shown;

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            // The duration is ignored here, whereas Android hides a toast once its duration has
            // passed.
            return new Toast { text = text };
        }

        public void Show()
        {
            if (!shown)
            {
                ActivityThread.Print("toast: " + text);
            }
            shown = true;
        }

        public void Cancel()
        {
            if (shown)
            {
                ActivityThread.Print("toast cancelled");
            }
            shown = false;
        }
    }
}

namespace Java.Lang
{
    using System.Reflection;

    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        public void Dispose()
        {
        }
    }

    public sealed class Class : Object
    {
        readonly Type type;

        internal Class(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Finds a field that the class itself declares, private ones too.
        /// </summary>
        public Reflect.Field GetDeclaredField(string name)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            return new Reflect.Field(field ?? throw new NoSuchFieldException(name));
        }
    }

    public class NoSuchFieldException : System.Exception
    {
        public NoSuchFieldException(string name) : base(name)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    using System.Reflection;

    public sealed class Field : Java.Lang.Object
    {
        readonly FieldInfo field;

        internal Field(FieldInfo field)
        {
            this.field = field;
        }

        public bool Accessible { get; set; }

        public void SetBoolean(Java.Lang.Object obj, bool z)
        {
            // Writes a private field whether or not Accessible was set, whereas Java throws
            // IllegalAccessException for a field that is not accessible.
            field.SetValue(obj, z);
        }
    }
}
