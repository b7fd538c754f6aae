using Android.App;
using Android.Content.PM;
using Android.OS;
using Misarex.Droid.Views;
using Square.Picasso;

namespace Misarex.Droid.Screens
{
	/// <summary>
	/// An image (extra "img", its URL) on the whole screen, to zoom and save.
	/// </summary>
	[Activity(Label = "@string/ApplicationName", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ImageZoom : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.image_zoom);
			string url = Intent.GetStringExtra("img");
			ScaleImageView imgView = FindViewById<ScaleImageView>(Resource.Id.imgView);
			imgView.Tag = url;
			Picasso.With(this).Load(url).Into(imgView);
		}
	}
}
