// Stand-in for Android.App of Mono.Android: the activity attributes, Application, Activity and
// Service, dialogs, notifications, and ActivityThread, which runs activities as Android does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Service : Context
    {
    }

    public class Activity : Context
    {
        View content;
        internal bool Resumed;

        public Intent Intent { get; internal set; }
        internal bool IsFinishing;
        internal LayoutInflater LayoutInflater => new LayoutInflater(this);
        internal View ContentView => content;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            ActivityThread.Finish(this);
        }

        public void SetContentView(int layoutResID)
        {
            content = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)content?.FindViewById(id);
        }

        internal void PerformCreate()
        {
            // The saved state is always null here, as an activity is never recreated; Android
            // passes the saved bundle to an activity it recreates.
            OnCreate(null);
            if (!IsFinishing)
            {
                OnStart();
                PerformResume();
            }
        }

        internal virtual void PerformResume()
        {
            Resumed = true;
            OnResume();
        }

        internal virtual void PerformPause()
        {
            Resumed = false;
            OnPause();
        }
    }

    /// <summary>
    /// The activity stack, the open dialogs and the main thread's message queue of the phone.
    /// </summary>
    internal static class ActivityThread
    {
        internal static readonly List<Activity> Stack = new List<Activity>();
        internal static readonly List<AlertDialog> Dialogs = new List<AlertDialog>();
        static readonly Queue<Action> messages = new Queue<Action>();

        internal static string DataDir;
        internal static Activity Top => Stack.LastOrDefault();

        internal static void Print(string line)
        {
            Console.WriteLine(line);
        }

        static int operations;

        /// <summary>
        /// The main thread's context: an await on it goes on as a posted message, and an async
        /// method started on it keeps the loop waiting until it ends.
        /// </summary>
        internal static readonly SynchronizationContext Looper = new MainLooper();

        internal static void Post(Action message)
        {
            lock (messages)
            {
                messages.Enqueue(message);
                Monitor.Pulse(messages);
            }
        }

        /// <summary>
        /// Runs every posted message, those posted while it runs too, and waits for those that
        /// work started on other threads will post.
        /// </summary>
        internal static void Loop()
        {
            while (true)
            {
                Action message;
                lock (messages)
                {
                    while (messages.Count == 0 && operations > 0)
                    {
                        Monitor.Wait(messages);
                    }
                    if (messages.Count == 0)
                    {
                        return;
                    }
                    message = messages.Dequeue();
                }
                message();
            }
        }

        sealed class MainLooper : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                ActivityThread.Post(() => d(state));
            }

            public override void OperationStarted()
            {
                lock (messages)
                {
                    operations++;
                }
            }

            public override void OperationCompleted()
            {
                lock (messages)
                {
                    operations--;
                    Monitor.Pulse(messages);
                }
            }
        }

        /// <summary>
        /// ClearTop and the other flags change nothing here: the only activity started with one is
        /// the splash, which never stays in the stack.
        /// </summary>
        internal static void Start(Intent intent)
        {
            if (intent.Component == null && intent.Action == Intent.ActionView)
            {
                // An implicit view intent only prints its data here; Android resolves it to
                // another app that can show it, such as a browser.
                Print("browser: " + intent.Data);
                return;
            }
            var attribute = intent.Component.GetCustomAttribute<ActivityAttribute>();
            var top = Top;
            // A singleTop activity already on top drops the intent here without any call; Android
            // hands the intent to that activity's OnNewIntent.
            if (top != null && top.GetType() == intent.Component && attribute?.LaunchMode == LaunchMode.SingleTop)
            {
                return;
            }
            if (top != null && top.Resumed)
            {
                top.PerformPause();
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Stack.Add(activity);
            // Android finishes a noHistory activity once another activity covers it and it stops;
            // here each one below is finished at once, before the new activity's OnCreate.
            foreach (var below in Stack.Where(a => a != activity && a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true).ToList())
            {
                Finish(below);
            }
            Print("started: " + intent.Component.Name);
            activity.PerformCreate();
        }

        internal static void Finish(Activity activity)
        {
            bool wasTop = activity == Top;
            if (!Stack.Remove(activity))
            {
                return;
            }
            activity.IsFinishing = true;
            Dialogs.RemoveAll(d => d.Owner == activity);
            Print("finished: " + activity.GetType().Name);
            // Finishing here ends with the pause: there is no OnStop or OnDestroy, which Android
            // calls after OnPause.
            if (activity.Resumed)
            {
                activity.PerformPause();
            }
            if (wasTop && Top != null && !Top.Resumed)
            {
                Top.PerformResume();
            }
        }

        internal static void Back()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog == null)
            {
                Top?.OnBackPressed();
            }
            else if (dialog.Cancelable)
            {
                Dialogs.Remove(dialog);
            }
        }
    }

    public class AlertDialog
    {
        internal string Title;
        internal string Message;
        internal bool Cancelable = true;
        internal Activity Owner;
        internal readonly List<(string Label, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(string, EventHandler<DialogClickEventArgs>)>();

        /// <summary>
        /// Pressing a shown button closes the dialog, then runs the button's handler.
        /// </summary>
        internal void Press(string label)
        {
            var button = Buttons.First(b => b.Label == label);
            ActivityThread.Dialogs.Remove(this);
            button.Handler?.Invoke(this, new DialogClickEventArgs());
        }

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();
            readonly string[] labels = new string[3];
            readonly EventHandler<DialogClickEventArgs>[] handlers = new EventHandler<DialogClickEventArgs>[3];

            public Builder(Context context)
            {
                dialog.Owner = context as Activity;
            }

            public Builder SetIconAttribute(int attrId)
            {
                // The icon attribute is ignored here, so the dialog has no icon.
                return this;
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(0, text, handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(1, text, handler);
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(2, text, handler);
            }

            Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                labels[which] = text;
                handlers[which] = handler;
                return this;
            }

            /// <summary>
            /// A button with an empty label is not shown.
            /// </summary>
            public AlertDialog Show()
            {
                for (int i = 0; i < 3; i++)
                {
                    if (!string.IsNullOrEmpty(labels[i]))
                    {
                        dialog.Buttons.Add((labels[i], handlers[i]));
                    }
                }
                ActivityThread.Dialogs.Add(dialog);
                ActivityThread.Print("dialog: " + dialog.Title + " | " + dialog.Message + " | " + string.Join(" ", dialog.Buttons.Select(b => b.Label)));
                return dialog;
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public sealed class PendingIntent
    {
        readonly Intent intent;

        PendingIntent(Intent intent)
        {
            this.intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The context, request code and flags are ignored here, so a OneShot pending intent
            // can be sent again; Android lets a one-shot pending intent be used only once.
            return new PendingIntent(intent);
        }

        internal void Send()
        {
            ActivityThread.Start(intent);
        }
    }

    public class Notification
    {
        internal string Title;
        internal string Text;
        internal bool AutoCancel;
        internal PendingIntent ContentIntent;

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetSmallIcon(int icon)
            {
                // The icon is ignored here; Android rejects a notification that is posted without
                // a valid small icon.
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    public class NotificationManager
    {
        static readonly NotificationManager instance = new NotificationManager();
        internal static readonly List<(int Id, Notification Notification)> Posted = new List<(int, Notification)>();

        public static NotificationManager FromContext(Context context)
        {
            return instance;
        }

        /// <summary>
        /// A notification with the id of a posted one takes its place.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            Posted.RemoveAll(p => p.Id == id);
            Posted.Add((id, notification));
            ActivityThread.Print("notification " + id + ": " + notification.Title + " | " + notification.Text);
        }

        /// <summary>
        /// The user taps the newest notification; auto-cancel takes it away.
        /// </summary>
        internal static void TapNewest()
        {
            var (id, notification) = Posted.Last();
            if (notification.AutoCancel)
            {
                Posted.RemoveAt(Posted.Count - 1);
            }
            notification.ContentIntent?.Send();
        }
    }
}
