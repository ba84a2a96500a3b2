/*
 * Shows the mobile reports page for the signed-in user in a fragment, saving its history to
 * MainActivity.reports_view_Bundle in OnPause and restoring it in OnCreateView, as the other tabs
 * do. Its client treats addresses ending in "/account" or "/account/" as a request to go back to
 * the reports page and reloads that page for applink=1. Every other link opens outside the app.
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
    public class Frag_Loggedin_Reports : Android.Support.V4.App.Fragment
    {

        WebView report_view;
        /// <summary>
        /// Captures UserID when the fragment is constructed; later changes need a new instance.
        /// </summary>
        string baseurl = "https://www.dealerhub.example/account/reports/mobile-reports?apptype=android&api-login=" + Helpers.Settings.UserID;
        SwipeRefreshLayout swipe;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public static Frag_Loggedin_Reports NewInstance()
        {
            return new Frag_Loggedin_Reports { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.Frag_Reports, null);
            report_view = view.FindViewById<WebView>(Resource.Id.reports_view);

            // Fetches the reports page only when OnPause has saved nothing; otherwise restores the
            // saved history.
            if (MainActivity.reports_view_Bundle == null)
            {
                report_view.LoadUrl(baseurl);
                
            }
            else { report_view.RestoreState(MainActivity.reports_view_Bundle); }

            report_view.SetWebViewClient(new MyWebViewClient(Context));
            report_view.Settings.JavaScriptEnabled = true;
            report_view.SetLayerType(Android.Views.LayerType.Hardware, null);
            swipe = (SwipeRefreshLayout)view.FindViewById(Resource.Id.swipe_refresh_layout);
            swipe.Refresh += HandleRefresh;
            return view;
        }
        private void HandleRefresh(object sender, EventArgs e)
        {
            // Always reloads the reports page, not the page currently shown.
            report_view.LoadUrl(baseurl);
            // Cleared straight away, so the spinner does not wait for the load.
            swipe.Refreshing = false;
        }

        public override void OnPause()
        {
            base.OnPause();
            // A new bundle replaces any state saved on an earlier pause.
            MainActivity.reports_view_Bundle = new Bundle();
            report_view.SaveState(MainActivity.reports_view_Bundle);
        }




        public class MyWebViewClient : WebViewClient
        {
            Context context;
            /// <summary>
            /// Read when the client is constructed in OnCreateView.
            /// </summary>
            string baseurl = "https://www.dealerhub.example/account/reports/mobile-reports?apptype=android&api-login=" + Helpers.Settings.UserID;

            public MyWebViewClient(Context context)
            {
                this.context = context;

            }

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {


                string data = request.Url.ToString();

                // EndsWith compares the whole suffix, so an address ending in "/account/" does not
                // match here and needs the next test.
                if (data.EndsWith("/account", false, new System.Globalization.CultureInfo("en-US")))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }

                // Trailing-slash form of the test above.
                if (data.EndsWith("/account/", false, new System.Globalization.CultureInfo("en-US")))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }
               
                // "/account" elsewhere in the address is not tested, so a link like
                // "/account/orders" reaches the outside-app branch below.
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


                // Fallback for all unmatched links; returning true keeps the WebView from loading
                // them itself.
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
