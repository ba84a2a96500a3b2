/*
 * Shows one news article in a WebView, loading the URL the caller put in the static baseurl before
 * starting it. When the article was opened from a notification, back goes to the login screen or
 * the logged-in screen instead of the usual back behaviour.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;

using Android.Support.V7.App;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Net;
using Android.Views;
using Android.Content.PM;

using TabsApp.Fragments;
using TabsApp.Helpers;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;

namespace TabsApp
{
    [Activity(Label = "NewsArticleActivity")]
    public class NewsArticleActivity : AppCompatActivity
    {
        /// <summary>
        /// Static, so it must be set before each StartActivity. It keeps the last value until it is
        /// set again.
        /// </summary>
        public static String baseurl { get; set; }
        public static Boolean isNotification { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NewsArticle_Activity);
            WebView news_article_view = FindViewById<WebView>(Resource.Id.news_article_view);
            news_article_view.Settings.JavaScriptEnabled = true;
            news_article_view.LoadUrl(baseurl);
        }

        public override void OnBackPressed()
        {
            // The flag is reset first so it applies to only one back press. An empty stored UserID
            // then selects MainActivity, and any other value selects LoggedinActivity.
            if (isNotification)
            {
                isNotification = false;
                if (Settings.UserID == "")
                {
                    StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity)));
                }
                else
                {
                    StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(LoggedinActivity)));
                }
            }
            else
            {
                base.OnBackPressed();
            }

        }

    }
}
