/*
 * Shows the page whose URL comes in the "url" intent extra in a full WebView, and keeps every link
 * the user follows inside that same view.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Webkit;


namespace Misarex.Droid.Screens
{
	[Activity (Label = "Navegador")]			
	class MyBrowserScreen : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView (Resource.Layout.MyBrowserScreen);

			string url = this.Intent.GetStringExtra ("url");

			WebView webView = this.FindViewById<WebView>(Resource.Id.webView);
			webView.Settings.LoadWithOverviewMode = true;
			webView.Settings.UseWideViewPort = true;
			webView.SetWebViewClient(new MyWebViewClient());
			// If LoadUrl throws, the exception is swallowed and the screen stays blank.
			try
			{
				webView.LoadUrl(url);
			}
			catch (Exception) {
			}
		}	
	}

	public class MyWebViewClient : WebViewClient
	{
		/// <summary>
		/// Loading the link here and returning true keeps navigation in this WebView.
		/// </summary>
		public override bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			view.LoadUrl(url);
			return true;
		}
	}
}
