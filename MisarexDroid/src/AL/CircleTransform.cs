using Android.Graphics;
using Android.Runtime;
using Misarex.Droid.Clases;
using Square.Picasso;
using System;

namespace Misarex.Droid.AL
{
	/// <summary>
	/// Picasso transformation that crops the centre square and draws it as a circle dpWidth across.
	/// </summary>
	public class CircleTransform : Java.Lang.Object, ITransformation
	{
		private float dpWidth;
		public CircleTransform(float dpWidth)
		{
			this.dpWidth = dpWidth;
		}
		public Bitmap Transform(Bitmap source)
		{
			var size = Math.Min(source.Width, source.Height);
			// Centre crop: a 300x200 source gives size 200, x 50, y 0.
			var x = (source.Width - size) / 2;
			var y = (source.Height - size) / 2;
			var squaredSource = Bitmap.CreateBitmap(source, x, y, size, size);
			// Picasso requires the source to be recycled whenever a different bitmap is returned;
			// CreateBitmap may return the same instance.
			if (squaredSource != source)
			{
				source.Recycle();
			}
			var width = Helpers.dpToPx(dpWidth);
			var output = Bitmap.CreateBitmap(width, width, squaredSource.GetConfig());
			
			var canvas = new Canvas(output);
			var paint = new Paint();
			var shader = new BitmapShader(squaredSource, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
			// The square is scaled to the output width, so the circle holds the whole image.
			var matrix = new Matrix();
			matrix.SetScale((float)width / size, (float)width / size);
			shader.SetLocalMatrix(matrix);
			paint.SetShader(shader);
			paint.AntiAlias = true;

			var r = width/2f;

			canvas.DrawCircle(r, r, r, paint);
		
			squaredSource.Recycle();

			return output;
		}

		/// <summary>
		/// Picasso uses Key for caching, so the width is part of it.
		/// </summary>
		public string Key => "circle" + dpWidth;
	}
}
