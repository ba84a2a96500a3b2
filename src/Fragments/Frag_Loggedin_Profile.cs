/*
 * Shows the signed-in user's profile page in a fragment and routes its links, including sign-out.
 * Start-up, pull-to-refresh and saving to MainActivity.profile_view_Bundle follow the same pattern
 * as the other tabs. The nested client ignores links to the site root, keeps account pages on the
 * profile page, clears the stored login settings and restarts MainActivity on a logout link, and
 * sends other links to outside apps.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Support.V4.Widget;

namespace TabsApp.Fragments
{
    public class Frag_Loggedin_Profile : Android.Support.V4.App.Fragment
    {

        WebView profile_view;
        /// <summary>
        /// Built with the UserID current when the fragment is constructed.
        /// </summary>
        string baseurl = "https://www.dealerhub.example/account/profile?apptype=android&api-login=" + Helpers.Settings.UserID;
        SwipeRefreshLayout swipe;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public static Frag_Loggedin_Profile NewInstance()
        {
            return new Frag_Loggedin_Profile { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.Frag_Profile, null);
            profile_view = view.FindViewById<WebView>(Resource.Id.profile_view);

            // No saved bundle means a fresh load; otherwise the saved history is restored instead.
            if (MainActivity.profile_view_Bundle == null)
            {
                profile_view.LoadUrl(baseurl);
                
            }
            else { profile_view.RestoreState(MainActivity.profile_view_Bundle); }

            profile_view.SetWebViewClient(new MyWebViewClient(Context));
            profile_view.Settings.JavaScriptEnabled = true;
            profile_view.SetLayerType(Android.Views.LayerType.Hardware, null);
            swipe = (SwipeRefreshLayout)view.FindViewById(Resource.Id.swipe_refresh_layout);
            swipe.Refresh += HandleRefresh;
            return view;
        }

        private void HandleRefresh(object sender, EventArgs e)
        {
            // Refresh returns to the profile page rather than reloading the current page.
            profile_view.LoadUrl(baseurl);
            swipe.Refreshing = false;
        }

        public override void OnPause()
        {
            base.OnPause();
            // A new bundle replaces whatever OnPause stored before.
            MainActivity.profile_view_Bundle = new Bundle();
            profile_view.SaveState(MainActivity.profile_view_Bundle);
        }

        


        public class MyWebViewClient : WebViewClient
        {
            Context context;
            /// <summary>
            /// Own copy of the start address, read when the client is constructed.
            /// </summary>
            string baseurl = "https://www.dealerhub.example/account/profile?apptype=android&api-login=" + Helpers.Settings.UserID;

            public MyWebViewClient(Context context)
            {
                this.context = context;

            }

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {


                string data = request.Url.ToString();

                // Exact string comparison with the site root; returning true without loading
                // anything cancels the navigation and leaves the current page showing.
                if (data == "https://www.dealerhub.example/")
                {
                    
                    return true;
                }

                // Case-sensitive suffix test; the first matching branch wins.
                if (data.EndsWith("/account", false, new System.Globalization.CultureInfo("en-US")))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }

                // Tested before the general "/account" branch, so a logout link under an account
                // path clears the settings instead of going back to the profile page.
                if (data.Contains("/logout"))
                {
                    // All four stored values are blanked before MainActivity is started, so they
                    // are already empty by the time it runs.
                    Helpers.Settings.useBiometrics = "";
                    Helpers.Settings.Username = "";
                    Helpers.Settings.Password = "";
                    Helpers.Settings.UserID = "";
                    // The intent is built from the application context but started through the
                    // client's context.
                    context.StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
                    return false;
                }

                // Any other link containing "/account" reloads the profile page.
                if (data.Contains("/account"))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }

                if (data.Contains("applink=1"))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }
                if (data.Contains("applink=0"))
                {
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(data));
                    context.StartActivity(intent);
                    return true;
                }


                // Fallback: links not matched above open outside the app, and returning true stops
                // the WebView loading them.
                Intent http = new Intent(Intent.ActionView, Android.Net.Uri.Parse(data));
                context.StartActivity(http);
                return true;



            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
            }
        }


    }
}
