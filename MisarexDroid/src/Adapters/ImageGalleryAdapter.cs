/*
 * Feeds an array of image URLs to a Gallery, one ImageView per position, loading each URL with
 * Picasso into either a recycled view or a new one.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using Misarex.BL.Managers;

namespace Misarex.Droid.Adapters
{
	public class ImageGalleryAdapter : BaseAdapter<string>
	{
		private Activity context = null;
		protected string[] Urls = null; 

		public ImageGalleryAdapter(Activity context, string[] urls) : base()
		{
			this.context = context;
			this.Urls = urls;   
		}

		public override string this[int position] 
		{
			get 
			{
				return this.Urls[position];
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count 
		{
			get 
			{
				return this.Urls.Length;
			}
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ImageView imageView = (ImageView) convertView;
			if(null == imageView)
				imageView = new ImageView(this.context);
			
			string url = this.Urls[position];
			// Picasso loads asynchronously, so the view is returned before the image arrives.
			Square.Picasso.Picasso.With (this.context).Load(url).Into(imageView);

			// Gallery layout parameters make each image fill the gallery in both width and height.
			imageView.LayoutParameters = new Gallery.LayoutParams(
				ViewGroup.LayoutParams.MatchParent, 
				ViewGroup.LayoutParams.MatchParent
			); 
 
			return imageView;
		}

	}
}
