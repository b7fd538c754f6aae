/*
 * Shows a full-screen, title-less activity whose Gallery widget lists the image URLs that arrive
 * in the launching intent. An ImageGalleryAdapter built over those URLs supplies the gallery's
 * items.
 */
using Android.App;using Android.Graphics;using Android.OS;using Android.Runtime;using Android.Util;using Android.Views;using Android.Widget;using Misarex.Droid.Adapters;using Java.IO;using System.Collections.Generic;using System.Linq;
namespace Misarex.Droid{
	// external packages
	using Square.Picasso;
	using AndroidX.Core.Content;
	using Android.Content;

	[Activity(Label = "ImageGallery", Theme = "@android:style/Theme.NoTitleBar")]
	public class ImageGallery : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.image_gallery);

			// The launching intent must carry a string array list under the key "Urls".
			var urls = Intent.GetStringArrayListExtra("Urls").ToArray();

			var gallery = FindViewById<Gallery>(Resource.Id.gallery1);

			gallery.Adapter = new ImageGalleryAdapter(this, urls);
		}
	}
}
