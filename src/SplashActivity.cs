/*
 * Launcher screen that routes the user onward. When the intent's url extra points at the site over
 * https, it opens that page in NewsArticleActivity, marked as coming from a notification.
 * Otherwise it opens MainActivity when no user ID is stored and LoggedinActivity when one is. With
 * NoHistory, the activity is removed from the back stack once the user leaves it.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;

using TabsApp.Helpers;

namespace TabsApp
{
    [Activity (Theme="@style/MyTheme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        /// <summary>
        /// Only logs the extras, and the routing happens in OnResume.
        /// </summary>
        public override void OnCreate (Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate (savedInstanceState, persistentState);

            Log.Debug (TAG, "SplashActivity.OnCreate");

            if (Intent.Extras != null) {
                foreach (var key in Intent.Extras.KeySet()) {
                    var value = Intent.Extras.GetString(key);
                    Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                }
            }
        }

        protected override void OnResume ()
        {
            base.OnResume ();
            if (Intent.Extras != null) {
                string url = "";
                foreach (var key in Intent.Extras.KeySet())
                {
                    var value = Intent.Extras.GetString(key);
                    Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                    // Only the url key is used, and other keys are logged and ignored. GetString
                    // gives null for a value that is not a string, and a null url fails
                    // IsPortalUrl, so routing falls back to the login state.
                    if (key == "url")
                    {
                        url = value;
                    }
                }
                // For example, a url on another host or over plain http fails IsPortalUrl, and the
                // app opens as if there were no url.
                if(url == "" || !IsPortalUrl(url))
                {
                    if (Settings.UserID == "") {
                        StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity)));
                    } else {
                        StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(LoggedinActivity)));
                    }
                }
                else
                {
                    // Both statics are set before the start, because NewsArticleActivity reads
                    // baseurl in OnCreate and reads the flag on back.
                    NewsArticleActivity.isNotification = true;
                    NewsArticleActivity.baseurl = url + (url.Contains("?") ? "&" : "?") + "apptype=android";
                    StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(NewsArticleActivity)));
                }
            } else {
                if (Settings.UserID == "") {
                    StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity)));
                } else {
                    StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(LoggedinActivity)));
                }
            }
        }

        /// <summary>
        /// Requires the https scheme and the site's exact host, both compared ignoring case, so a
        /// subdomain or any other host does not match. Null or empty input returns false before
        /// parsing.
        /// </summary>
        static bool IsPortalUrl (string url)
        {
            if (string.IsNullOrEmpty (url))
                return false;
            var uri = Android.Net.Uri.Parse (url);
            return uri != null
                && string.Equals (uri.Scheme, "https", StringComparison.OrdinalIgnoreCase)
                && string.Equals (uri.Host, "www.tradeportal.example", StringComparison.OrdinalIgnoreCase);
        }

        // Disable back button presses for this activity serving as
        // the splash screen.
        public override void OnBackPressed ()
        {
        }

        // Simulates background work that happens behind the splash screen.
        async void SimulateStartup ()
        {
            Log.Debug (TAG, "Performing some startup work that takes a bit of time.");
            await System.Threading.Tasks.Task.Delay (2000); // Simulate a bit of startup work.
            Log.Debug (TAG, "Startup work is finished - starting MainActivity.");
        }
    }
}
