/*
 * Shows a news web page inside a fragment and decides, link by link, whether each link stays in
 * the view, opens a separate article screen or goes to an outside app. OnCreateView either loads
 * the start page or restores history saved earlier. OnPause writes that history to a static bundle
 * on MainActivity, so the page survives the fragment being rebuilt only while both use the same
 * field. The nested client keeps its own copy of the start address and routes every link the page
 * tries to follow.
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
    public class Frag_Loggedin_News : Android.Support.V4.App.Fragment
    {
        WebView news_view;
        /// <summary>
        /// Loaded on first show and on pull-to-refresh; the nested client holds a separate copy, so
        /// both strings must change together.
        /// </summary>
        string baseurl = "https://www.dealerhub.example/news?apptype=android";
        SwipeRefreshLayout swipe;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }


        public static Frag_Loggedin_News NewInstance()
        {
            return new Frag_Loggedin_News { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.Frag_Newes, null);

            news_view = view.FindViewById<WebView>(Resource.Id.news_view);

            // A null bundle means OnPause has saved nothing yet, so the start page is fetched and
            // the shared toast shown; otherwise the saved back/forward list is restored without a
            // fresh load.
            if (MainActivity.news_view_Bundle == null)
            {
                MainActivity.toast.Show();
                news_view.LoadUrl(baseurl);
            }
            else { news_view.RestoreState(MainActivity.news_view_Bundle); }

            news_view.SetWebViewClient(new MyWebViewClient(Context));
            news_view.Settings.JavaScriptEnabled = true;
            news_view.SetLayerType(Android.Views.LayerType.Hardware, null);


            swipe = (SwipeRefreshLayout)view.FindViewById(Resource.Id.swipe_refresh_layout);
            swipe.Refresh += HandleRefresh;

            return view;
        }


        private void HandleRefresh(object sender, EventArgs e)
        {
            // Refresh always returns to the start page rather than reloading the current one.
            news_view.LoadUrl(baseurl);
            // Cleared at once, without waiting for the page to finish, so the spinner does not
            // track loading.
            swipe.Refreshing = false;
        }

        public override void OnPause()
        {
            base.OnPause();
            // A new bundle each time replaces any earlier saved state instead of adding to it.
            MainActivity.news_view_Bundle = new Bundle();
            news_view.SaveState(MainActivity.news_view_Bundle);
        }




        //------------------------------------

        public class MyWebViewClient : WebViewClient
        {
            Context context;
            string baseurl = "https://www.dealerhub.example/news?apptype=android";

            public MyWebViewClient(Context context)
            {
                this.context = context;
               
            }

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {


                string data = request.Url.ToString();

                // Case-sensitive suffix test: a link ending in "/account" sends the view back to
                // the start page.
                if (data.EndsWith("/account", false, new System.Globalization.CultureInfo("en-US")))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }

                if (data.Contains("/news/"))
                {
                    // Hands the article address to NewsArticleActivity through its static field
                    // before starting it, adding the app-type parameter with the right separator:
                    // "/news/7" becomes "/news/7?apptype=android", and "/news/7?x=1" becomes
                    // "/news/7?x=1&apptype=android".
                    NewsArticleActivity.baseurl = data + (data.Contains("?") ? "&" : "?") + "apptype=android";
                    context.StartActivity(new Intent(Android.App.Application.Context, typeof(NewsArticleActivity)));
                    return true;
                }

                // Checks run in order and the first match wins, so a "/news/" link carrying
                // applink=1 has already been taken above.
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


                // Every link not matched above leaves the app through an ACTION_VIEW intent;
                // returning true stops the WebView from loading it itself.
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
