// Stand-in for Android.Webkit of Mono.Android: a WebView that keeps its page's address and runs
// its client's callbacks. No page is fetched or drawn.
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return false;
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebView : View
    {
        WebViewClient client;
        string loading;

        public WebView(Context context) : base(context)
        {
        }

        internal string Url { get; private set; }
        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>
        /// The load finishes once the current user action has been handled, as Android's message
        /// loop would finish it; a later load of the same view takes the place of one not yet
        /// finished.
        /// </summary>
        public void LoadUrl(string url)
        {
            if (loading == null)
            {
                ActivityThread.Post(FinishLoad);
            }
            loading = url;
        }

        void FinishLoad()
        {
            var url = loading;
            loading = null;
            Url = url;
            client?.OnPageStarted(this, url, null);
            client?.OnPageFinished(this, url);
        }

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        public void SaveState(Bundle outState)
        {
            outState.PutString("url", loading ?? Url);
        }

        public void RestoreState(Bundle inState)
        {
            Url = inState.GetString("url");
        }

        /// <summary>
        /// The user taps a link: the client may take it; when it does not, the view goes on to load
        /// the link, in place of any load the client started.
        /// </summary>
        internal void Tap(string url)
        {
            bool taken = client != null && client.ShouldOverrideUrlLoading(this, new Request(Android.Net.Uri.Parse(url)));
            if (!taken)
            {
                LoadUrl(url);
            }
        }

        class Request : IWebResourceRequest
        {
            public Request(Android.Net.Uri url)
            {
                Url = url;
            }

            public Android.Net.Uri Url { get; }
        }
    }
}
