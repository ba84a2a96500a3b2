// Stand-in for Android.Content and Android.Content.PM of Mono.Android: Context, Intent and the
// manifest's enums.
using System;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        public virtual void StartActivity(Intent intent)
        {
            // Starts the activity at once on the calling thread; Android queues the start and runs
            // the new activity's callbacks later on the main thread.
            ActivityThread.Start(intent);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        Bundle extras;
        ActivityFlags flags;

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        internal Type Component { get; }
        internal string Action { get; }
        internal Android.Net.Uri Data { get; private set; }

        /// <summary>
        /// Null while no extra has been put, as on Android.
        /// </summary>
        public Bundle Extras => extras;

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            this.flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (extras ??= new Bundle()).PutString(name, value);
            return this;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }
}
