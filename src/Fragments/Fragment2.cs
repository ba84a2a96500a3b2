/*
 * Register tab. Its WebView shows the registration page, and the client decides for each
 * navigation whether to stay in the view, open LoggedinActivity, reload the register page or hand
 * the link to another app. The view's state is saved to MainActivity.register_view_Bundle on pause
 * and restored from it when the view is rebuilt. The shared toast is shown only on a fresh load,
 * and a page finishing cancels it.
 */
using System;
using System.Linq;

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

namespace TabsApp.Fragments
{
    public class Fragment2 : Android.Support.V4.App.Fragment
    {
        static readonly string TAG = "Frag2";

        WebView register_view;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public static Fragment2 NewInstance()
        {
            return new Fragment2 { Arguments = new Bundle() };
        }

        public class MyWebViewClient : WebViewClient
        {
            Context context;
            string baseurl = "https://www.tradeportal.example/register?apptype=android&api-login=logout";

            public MyWebViewClient(Context context)
            {
                this.context = context;
            }

            /// <summary>
            /// Checks run top-down and the first match wins, so a URL that contains both /account
            /// and applink=0 opens LoggedinActivity. Returning true stops the view from loading the
            /// URL itself.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                string url = request.Url.ToString();
                if (url.Contains("/site/login-trader"))
                {
                    // Login-trader pages and the site root are loaded inside this view.
                    view.LoadUrl(request.Url.ToString());
                    return false;
                }
                else if (url == "https://www.tradeportal.example/")
                {
                    view.LoadUrl(request.Url.ToString());
                    return false;
                }
                else if (url.Contains("/account"))
                {
                    // Reaching an /account page opens LoggedinActivity, and the view does not
                    // follow the link.
                    context.StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(LoggedinActivity)));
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
                    // Every other link, applink=0 ones included, leaves the app through an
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

            public override void OnPageFinished(WebView view, String url)
            {
                base.OnPageFinished(view, url);
                // When the site root finishes loading, the register page is loaded again and
                // MainActivity is started. The early return skips cancelling the toast.
                if (url == "https://www.tradeportal.example/" )
                {
                    view.LoadUrl(baseurl);
                    context.StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity)));
                    return;
                }
                MainActivity.toast.Cancel();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.Register_View, null);
            register_view = view.FindViewById<WebView>(Resource.Id.register_view);
            // A null bundle means nothing has been saved yet, so the register page is loaded and
            // the toast stays up until a page finishes.
            if (MainActivity.register_view_Bundle == null)
            {
                MainActivity.toast.Show();
                register_view.LoadUrl("https://www.tradeportal.example/register?apptype=android&api-login=logout");
            }
            else register_view.RestoreState(MainActivity.register_view_Bundle);

            register_view.SetWebViewClient(new MyWebViewClient(Context));
            register_view.Settings.JavaScriptEnabled = true;
            register_view.SetLayerType(LayerType.Hardware, null);
            
            view.SetLayerType(LayerType.Hardware, null);
            return view;
        }
        /// <summary>
        /// A new Bundle is filled on every pause, so OnCreateView restores the latest page.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            MainActivity.register_view_Bundle = new Bundle();
            register_view.SaveState(MainActivity.register_view_Bundle);
        }
    }
}
