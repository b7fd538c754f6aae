/*
 * Opens a sharing page in a full-screen WebView and closes itself once the page shows that the
 * post went through. OnCreate takes the URL from the launching Intent, picks a provider name from
 * the URL's prefix and passes that name to the nested WebClient. The client checks each finished
 * page URL against that provider's completion pattern, then shows a confirmation toast and
 * finishes the activity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using AndroidHUD;
using AndroidX.SwipeRefreshLayout.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Droid.Adapters;
using Misarex.Droid.Screens.IdHelpers;
using System.Net;
using Android.Graphics.Drawables;
using Square.Picasso;
using Android.Content.PM;
using Android.Preferences;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "Compartir", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CompartirActivity : Activity
    {
        private String url;
        private WebView webView;
        private string Provider;
              

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a URL there is nothing to load, so the screen backs out at once, and the
            // return stops the rest of the setup from running.
            url = Intent.GetStringExtra("Url");
            if (string.IsNullOrEmpty(url))
            {
                OnBackPressed();
                return;
            }

            // The three prefixes cannot overlap, so at most one branch sets Provider. For any
            // other URL, Provider stays null, the client's switch falls to default, and the page
            // never closes itself.
            if (url.StartsWith("https://www.facebook.com/"))
            {
                Provider = "Facebook";
            }
            if (url.StartsWith("https://twitter.com/"))
            {
                Provider = "Twitter";
            }
            if (url.StartsWith("https://plus.google.com/"))
            {
                Provider = "GooglePlus";
            }
            // The WebView is built in code rather than from a layout, and AddContentView below
            // stretches it over the whole window.
            webView = new WebView(this);

            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.SetSupportZoom(true);
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.LoadWithOverviewMode = true;

            webView.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
            webView.ScrollbarFadingEnabled = true;
            webView.VerticalScrollBarEnabled = true;
            webView.HorizontalScrollBarEnabled = true;
            // The client is attached before LoadUrl, so the first page and every later page finish
            // reach OnPageFinished.
            webView.SetWebViewClient(new WebClient(this,webView,Provider));
            Window.DecorView.SetBackgroundColor(Color.White);

            AddContentView(webView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            webView.LoadUrl(url);
        }

        /// <summary>
        /// Compares each finished URL with the completion page of the provider fixed at
        /// construction. It keeps the activity so it can show the toast and close that screen.
        /// </summary>
        class WebClient : WebViewClient
        {
            private Activity parentActivity;
            private WebView parentWV;
            private string Provider;

            public WebClient(Activity parentActivity, WebView parentwv,string provider)
            {
                this.parentActivity = parentActivity;
                parentWV = parentwv;
                Provider = provider; 
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);

                switch (Provider)
                {
                    case "Facebook":
                        // Lowercasing makes the match case-insensitive. A URL ending in
                        // "/close?#_=_" counts as the page after posting, so the toast appears and
                        // Finish returns to the previous screen.
                        if (url.ToLower().EndsWith("/close?#_=_"))
                        {
                            Toast.MakeText(parentActivity, "Contenido publicado en Facebook", ToastLength.Short).Show();

                            parentActivity.Finish();
                        }
                        break;
                    case "Twitter":
                        // Only URLs under the intent/tweet/complete path close the screen. Other
                        // Twitter pages, such as the compose form, stay open.
                        if (url.ToLower().StartsWith("https://twitter.com/intent/tweet/complete"))
                        {
                            Toast.MakeText(parentActivity, "Contenido publicado en Twitter", ToastLength.Short).Show();

                            parentActivity.Finish();
                        }
                        break;
                    // No completion URL is checked here, so the user leaves this page with the
                    // back button.
                    case "GooglePlus":
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
