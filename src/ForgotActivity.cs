/*
 * Shows the forgot-password web page in a WebView and keeps its state between visits in a static
 * Bundle on MainActivity. On a first visit the shared toast is shown and the page loads from
 * baseurl. On later visits the saved state is restored instead, and no toast is shown. The web
 * view client cancels that toast whenever a page finishes loading.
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

namespace TabsApp
{
    [Activity(Label = "ForgotActivity")]
    public class ForgotActivity : AppCompatActivity
    {
        WebView web_view;
        string baseurl = "https://www.tradeportal.example/forgot-password?apptype=android";

        /// <summary>
        /// Cancels the shared toast once a page finishes loading, and leaves every other callback
        /// to the base client.
        /// </summary>
        public class MyWebViewClient : WebViewClient
        {
            public override void OnPageFinished(WebView view, String url)
            {
                base.OnPageFinished(view, url);
                MainActivity.toast.Cancel();
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Forgot_Activity);
            web_view = FindViewById<WebView>(Resource.Id.forgot_view);
            if (MainActivity.forgot_view_Bundle == null)
            {
                MainActivity.toast.Show();
                web_view.LoadUrl(baseurl);
            }
            else web_view.RestoreState(MainActivity.forgot_view_Bundle);

            web_view.Settings.JavaScriptEnabled = true;
            web_view.SetWebViewClient(new MyWebViewClient());
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            MainActivity.forgot_view_Bundle = new Bundle();
            web_view.SaveState(MainActivity.forgot_view_Bundle);
        }
    }
}
