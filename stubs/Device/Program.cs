// The phone: a console that plays Android and the user for TabsApp. It starts the app's launcher
// activity, takes one action a line from standard input, and prints what happens and the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Gms.Common;
using Android.Runtime;
using Android.Support.Design.Internal;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Firebase.Iid;
using Firebase.Messaging;

namespace Device
{
    public static class Program
    {
        static Assembly app;

        public static int Main(string[] args)
        {
            string data = "phone-data";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else if (args[i] == "--play-services")
                {
                    GoogleApiAvailability.Answer = int.Parse(args[i + 1]);
                }
            }
            SynchronizationContext.SetSynchronizationContext(ActivityThread.Looper);
            ActivityThread.DataDir = Directory.CreateDirectory(data).FullName;
            app = Assembly.Load("TabsApp");
            ResourceTable.App = app;
            Application.Context = new Application();

            // The launcher is found by its attribute, as Android finds it in the manifest.
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() => ActivityThread.Start(new Android.Content.Intent(Application.Context, launcher)));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim() == "")
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                Run(() => Act(line));
            }
            return 0;
        }

        /// <summary>
        /// Runs one action and the messages it posted, then prints the screen; an exception that
        /// leaves the app is printed and the phone goes on.
        /// </summary>
        static void Run(Action action)
        {
            Guard(action);
            Guard(ActivityThread.Loop);
            Screen();
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (NotOnScreen e)
            {
                Console.WriteLine("not on screen: " + e.Message);
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine("crash: " + e.GetType().Name + ": " + e.Message);
            }
        }

        static void Act(string line)
        {
            var words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "type":
                    var typed = rest.Split(' ', 2);
                    Find<TextView>(typed[0]).Text = typed.Length > 1 ? typed[1] : "";
                    break;
                case "click":
                    Find<View>(rest).PerformClick();
                    break;
                case "nav":
                    On(Visible().OfType<BottomNavigationView>().FirstOrDefault(), "bar").SelectedItemId = IdOf(rest);
                    break;
                case "link":
                    On(Visible().OfType<WebView>().FirstOrDefault(), "page").Tap(rest);
                    break;
                case "swipe":
                    On(Visible().OfType<SwipeRefreshLayout>().FirstOrDefault(), "page to refresh").Pull();
                    break;
                case "back":
                    ActivityThread.Back();
                    break;
                case "press":
                    var dialog = On(ActivityThread.Dialogs.LastOrDefault(), "dialog");
                    On(dialog.Buttons.Select(b => b.Label).FirstOrDefault(b => b == rest), "button " + rest);
                    dialog.Press(rest);
                    break;
                case "push":
                    var parts = rest.Split('|', 3);
                    var values = parts.Length > 2 && parts[2] != "" ? parts[2].Split(';').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "") : new Dictionary<string, string>();
                    string body = parts.Length > 1 ? parts[1] : "";
                    var notification = parts[0] == "" && body == "" ? null : new RemoteMessage.Notification(parts[0], body);
                    Service<FirebaseMessagingService>("com.google.firebase.MESSAGING_EVENT").OnMessageReceived(new RemoteMessage(notification, values));
                    break;
                case "notification":
                    On(NotificationManager.Posted.Select(p => p.Notification).LastOrDefault(), "notification");
                    NotificationManager.TapNewest();
                    break;
                case "token":
                    Service<FirebaseInstanceIdService>("com.google.firebase.INSTANCE_ID_EVENT").OnTokenRefresh();
                    break;
                default:
                    Console.WriteLine("unknown action: " + line);
                    break;
            }
        }

        /// <summary>
        /// The app's service whose intent filter names the action, as Android finds it.
        /// </summary>
        static T Service<T>(string action)
        {
            // Each call makes a new service object and calls none of its lifecycle methods,
            // whereas Android calls OnCreate on a service before handing it work.
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ServiceAttribute>() != null
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
            return (T)Activator.CreateInstance(type);
        }

        static T Find<T>(string id) where T : View
        {
            int value = IdOf(id);
            return On(Visible().OfType<T>().FirstOrDefault(v => v.Id == value), id);
        }

        static int IdOf(string name)
        {
            try
            {
                return ResourceTable.Id(name);
            }
            catch (InvalidOperationException)
            {
                throw new NotOnScreen(name);
            }
        }

        /// <summary>
        /// What the user acts on must be there; a miss is the user's, not a crash of the app.
        /// </summary>
        static T On<T>(T found, string what) where T : class
        {
            return found ?? throw new NotOnScreen(what);
        }

        class NotOnScreen : Exception
        {
            public NotOnScreen(string what) : base(what)
            {
            }
        }

        /// <summary>
        /// The views of the top activity that are shown, in the order of the layout.
        /// </summary>
        static IEnumerable<View> Visible()
        {
            return Visible(ActivityThread.Top?.ContentView);
        }

        static IEnumerable<View> Visible(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Visible(group.GetChildAt(i)))
                    {
                        yield return child;
                    }
                }
            }
        }

        static void Screen()
        {
            var top = ActivityThread.Top;
            Console.WriteLine("screen: " + (top == null ? "home" : top.GetType().Name));
            foreach (var view in Visible())
            {
                string name = ResourceTable.Name("Id", view.Id);
                if (view is BottomNavigationView bar)
                {
                    var menu = (BottomNavigationMenuView)bar.GetChildAt(0);
                    var items = menu.Items.Select(i => ResourceTable.Name("Id", i.ItemId) + (i.IsChecked ? "*" : ""));
                    Console.WriteLine("bar: " + string.Join(" ", items) + " (shifting " + (menu.ShiftingMode ? "on" : "off") + ")");
                }
                else if (view is WebView page)
                {
                    Console.WriteLine("page " + name + ": " + page.Url);
                }
                else if (view is EditText field)
                {
                    Console.WriteLine("field " + name + ": " + field.Text);
                }
            }
        }
    }
}
