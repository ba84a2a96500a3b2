/*
 * News tab. Its WebView shows the news list, and the client opens articles in NewsArticleActivity,
 * sends other links to other apps and reloads the list for some links. The view's state is saved
 * to MainActivity.news_view_Bundle on pause and restored when the view is rebuilt. The shared
 * toast is shown only on a fresh load and is cancelled when a page finishes. Pulling down the
 * SwipeRefreshLayout reloads the list.
 */
using System;
using System.Linq;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;
using Android.Net;

using TabsApp.Fragments;
using TabsApp.Helpers;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;

namespace TabsApp.Fragments
{
    public class Fragment3 : Android.Support.V4.App.Fragment
    {
        static readonly string TAG = "Frag3";

        WebView news_view;
        SwipeRefreshLayout swipe;
        string baseurl = "https://www.tradeportal.example/news?apptype=android";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        public static Fragment3 NewInstance()
        {
            return new Fragment3 { Arguments = new Bundle() };
        }

        public class MyWebViewClient : WebViewClient
        {
            Context context;
            string baseurl = "https://www.tradeportal.example/news?apptype=android";

            public MyWebViewClient(Context context)
            {
                this.context = context;
            }

            /// <summary>
            /// Branches are tried in order and every one returns true, so the view never follows a
            /// tapped link itself. It loads only what LoadUrl gives it.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                string url = request.Url.ToString();
                // Case-sensitive suffix match. A URL ending in /account sends the view back to the
                // news list, while /account?x=1 does not match.
                if (url.EndsWith("/account", false, new CultureInfo("en-US")))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }
                else if (url.Contains("/news/"))
                {
                    // The static baseurl must be set before StartActivity, because
                    // NewsArticleActivity loads it in OnCreate. The separator depends on whether a
                    // query exists: /news/5 becomes /news/5?apptype=android, and /news/5?p=2
                    // becomes /news/5?p=2&apptype=android.
                    NewsArticleActivity.baseurl = url + (url.Contains("?") ? "&" : "?") + "apptype=android";
                    context.StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(NewsArticleActivity)));
                    return true;
                }
                else if (url.Contains("applink=1"))
                {
                    view.LoadUrl(baseurl);
                    return true;
                }
                else if (url.Contains("applink=0"))
                {
                    Intent intent = new Intent(Intent.ActionView).SetData(Android.Net.Uri.Parse(url));
                    context.StartActivity(intent);
                    return true;
                }
                else
                {
                    // Anything else, applink=0 links included, opens outside the app through an
                    // ACTION_VIEW intent.
                    Intent intent = new Intent(Intent.ActionView).SetData(Android.Net.Uri.Parse(url));
                    context.StartActivity(intent);
                    return true;
                }
            }

            public override void OnPageStarted(WebView view, String url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
            }

            /// <summary>
            /// Runs after every finished page, so the white background is reapplied and the toast
            /// is cancelled each time.
            /// </summary>
            public override void OnPageFinished(WebView view, String url)
            {
                base.OnPageFinished(view, url);
                view.SetBackgroundColor(Android.Graphics.Color.White);
                MainActivity.toast.Cancel();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.News_View, null);
            news_view = view.FindViewById<WebView>(Resource.Id.news_view);
            // Null means nothing has been saved yet, so the list loads and the toast shows.
            // Otherwise the saved page is restored without the toast.
            if (MainActivity.news_view_Bundle == null)
            {
                MainActivity.toast.Show();
                news_view.LoadUrl(baseurl);
            }
            else news_view.RestoreState(MainActivity.news_view_Bundle);

            news_view.SetWebViewClient(new MyWebViewClient(Context));
            news_view.Settings.JavaScriptEnabled = true;
            news_view.SetLayerType(LayerType.Hardware, null);

            swipe = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_news);
            swipe.Refresh += HandleRefresh;

            view.SetLayerType(LayerType.Hardware, null);
            return view;
        }

        /// <summary>
        /// The spinner is cleared at once rather than when the page finishes, and the list URL
        /// reloads whatever page the view was on.
        /// </summary>
        private void HandleRefresh(object sender, EventArgs e)
        {
            news_view.LoadUrl(baseurl);
            swipe.Refreshing = false;
        }

        public override void OnResume()
        {
            base.OnResume();
        }
        /// <summary>
        /// A new Bundle is filled on every pause, so the next OnCreateView restores the latest
        /// page.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            MainActivity.news_view_Bundle = new Bundle();
            news_view.SaveState(MainActivity.news_view_Bundle);
        }
    }
}
