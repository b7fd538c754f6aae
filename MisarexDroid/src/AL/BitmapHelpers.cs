/*
 * Extension methods on an image file path: one decodes a bitmap downsampled toward a target size
 * after a first pass that reads only the bounds, the other reads the EXIF orientation tag and
 * converts it to rotation degrees.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Util;
using Java.IO;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;

namespace Misarex.Droid.AL
{
	public static class BitmapHelpers
	{
		public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
		{
			// First we get the the dimensions of the file on disk
			BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
			BitmapFactory.DecodeFile(fileName, options);

			int outHeight = options.OutHeight;
			int outWidth = options.OutWidth;
			int inSampleSize = 1; // default 1 means no down sampling

			if (outHeight > height || outWidth > width)
			{
				// The shorter side is divided by its target: a 4000x3000 file for 800x600 gives
				// 3000/600 = 5, which the decoder rounds down to 4, loading 1000x750; a quotient
				// of 0 acts as 1.
				inSampleSize = outWidth > outHeight
								   ? outHeight / height
								   : outWidth / width;
			}

			// Now we will load the image and have BitmapFactory resize it for us.
			options.InSampleSize = inSampleSize;
			// Bounds-only mode must be turned off for this second pass to return pixels.
			options.InJustDecodeBounds = false;
			return BitmapFactory.DecodeFile(fileName, options);
		}

		public static int CameraPhotoOrientation(this string imagePath)
		{
			int rotate = 0;

			try
			{
				var file = new File(imagePath);
				ExifInterface exif = new ExifInterface(file.AbsolutePath);

				int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);

				switch (orientation)
				{
					case (int)Android.Media.Orientation.Rotate270:
						rotate = 270;
						break;

					case (int)Android.Media.Orientation.Rotate180:
						rotate = 180;
						break;

					case (int)Android.Media.Orientation.Rotate90:
						rotate = 90;
						break;
				}
			}
			catch (Exception)
			{
			}
			// 0 for any other tag value and when reading the file throws.
			return rotate;
		}
	}
}
