// Stand-in for Mono.Android's Android.Webkit (WebView, WebSettings, WebViewClient): only the
// members the Misarex app calls. A WebView fetches its page over HTTP, as the phone would (from this
// machine only: other hosts fail as unreachable), and keeps the address, the page title and how
// the load went for the screen.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : View
    {
        WebViewClient client;
        internal string State;   // loading, loaded or failed

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string Title { get; private set; }
        public void SetWebViewClient(WebViewClient client) => this.client = client;

        /// <summary>Loads in the background; the client hears OnPageFinished on the UI thread.</summary>
        public void LoadUrl(string url)
        {
            Url = url; Title = null; State = "loading";
            Host.BeginWork();
            Task.Run(async () =>
            {
                string html = null;
                try
                {
                    // the device's network reaches this machine only
                    if (!new Uri(url).IsLoopback) throw new HttpRequestException("no route to " + new Uri(url).Host);
                    using (var http = new HttpClient()) html = await http.GetStringAsync(url);
                }
                catch (Exception e) { Host.Debug("webview: " + e.Message); }
                Host.Ui.Post(() =>
                {
                    if (Url != url) return;
                    State = html == null ? "failed" : "loaded";
                    if (html != null) Title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
                    client?.OnPageFinished(this, url);
                });
                Host.EndWork();
            });
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public void SetSupportZoom(bool support) { }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
    }
}
