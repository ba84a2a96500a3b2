/*
 * Hosts the signed-in user's new-order web page in a fragment, with the same save-and-restore
 * pattern as the news tab: state goes to MainActivity.order_view_Bundle in OnPause and comes back
 * in OnCreateView. The nested client keeps account and checkout pages inside the view and hands
 * other links to outside apps. Both the fragment and the client build their start address from
 * Helpers.Settings.UserID when they are constructed, so a later change to that setting only
 * reaches new instances.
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
    public class Frag_Loggedin_Order : Android.Support.V4.App.Fragment
    {
        
        WebView order_view;
        /// <summary>
        /// Evaluated once per fragment instance, reading UserID at that moment.
        /// </summary>
        public string baseurl = "https://www.dealerhub.example/account/new-order?apptype=android&api-login=" + Helpers.Settings.UserID;
        SwipeRefreshLayout swipe;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static Frag_Loggedin_Order NewInstance()
        {
            return new Frag_Loggedin_Order { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.Frag_Order, null);

            order_view = view.FindViewById<WebView>(Resource.Id.order_view);

            // With no saved bundle the order page is fetched; otherwise the earlier history is
            // restored without a network load.
            if (MainActivity.order_view_Bundle == null)
            {
                order_view.LoadUrl(baseurl);
                
            }
            else { order_view.RestoreState(MainActivity.order_view_Bundle); }

            order_view.SetWebViewClient(new MyWebViewClient(Context));
            order_view.Settings.JavaScriptEnabled = true;
            order_view.SetLayerType(Android.Views.LayerType.Hardware, null);

            swipe = (SwipeRefreshLayout)view.FindViewById(Resource.Id.swipe_refresh_layout);
            swipe.Refresh += HandleRefresh;
            return view;
        }

        private void HandleRefresh(object sender, EventArgs e)
        {
            // Refresh returns to the order page, not to whatever page is showing.
            order_view.LoadUrl(baseurl);
            // Cleared right after the load starts, so the spinner does not follow page progress.
            swipe.Refreshing = false;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Overwrites any earlier saved state with a new bundle.
            MainActivity.order_view_Bundle = new Bundle();
            order_view.SaveState(MainActivity.order_view_Bundle);
        }

        


        public class MyWebViewClient : WebViewClient
        {
            Context context;
            /// <summary>
            /// Read when the client is created in OnCreateView, which can be later than the
            /// fragment's own copy.
            /// </summary>
            public string baseurl = "https://www.dealerhub.example/account/new-order?apptype=android&api-login=" + Helpers.Settings.UserID;
            Toast toast = Toast.MakeText(Android.App.Application.Context, "Loading Data...", ToastLength.Long);

            public MyWebViewClient(Context context)
            {
                this.context = context;

            }

            public override bool ShouldOverrideUrlLoading(WebView view,IWebResourceRequest request)
            {

               
                    string data = request.Url.ToString();

                    // Checks run in order and the first match wins; this one is an exact,
                    // case-sensitive suffix test.
                    if (data.EndsWith("/account", false, new System.Globalization.CultureInfo("en-US")))
                    {
                        view.LoadUrl(baseurl);
                        return true;
                    }
                // Placed before the general "/account" test so a checkout link that contains
                // "/account" is loaded here rather than replaced by the order page.
                if (data.Contains("/checkout"))
                {
                    view.LoadUrl(data);
                    return false;
                }

                // Any remaining link with "/account" anywhere in it returns to the order page.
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
                    // applink=0 is handled like an unmatched link: opened outside the app through
                    // ACTION_VIEW.
                    if (data.Contains("applink=0"))
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(data));
                        context.StartActivity(intent);
                        return true;
                }
                

                // Fallback for every other link; returning true keeps the WebView from loading it.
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
