using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Misarex.Droid.Views
{
	/// <summary>
	/// An image that zooms: a double tap zooms to the touched point (and back), a long press offers to
	/// save it (ScaleImageViewGestureDetector). Tag holds the image URL.
	/// </summary>
	public class ScaleImageView : ImageView
	{
		private const float MaxScale = 3f;
		private readonly GestureDetector gestureDetector;
		private float scale = 1f, transX, transY;

		public ScaleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			gestureDetector = new GestureDetector(context, new ScaleImageViewGestureDetector(this));
			SetScaleType(ScaleType.Matrix);
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			return gestureDetector.OnTouchEvent(e);
		}

		/// <summary>
		/// Zooms to the maximum around the point (x, y); when zoomed already, back to the whole image.
		/// </summary>
		public void MaxZoomTo(int x, int y)
		{
			float factor = scale < MaxScale ? MaxScale / scale : 1f / scale;
			transX = x - (x - transX) * factor;
			transY = y - (y - transY) * factor;
			scale *= factor;
		}

		/// <summary>
		/// Cuts the translation so that the zoomed image leaves no gap at the view's edges, then shows it.
		/// </summary>
		public void Cutting()
		{
			transX = Math.Min(0, Math.Max(Width - Width * scale, transX));
			transY = Math.Min(0, Math.Max(Height - Height * scale, transY));
			var matrix = new Matrix();
			matrix.SetScale(scale, scale);
			matrix.PostTranslate(transX, transY);
			ImageMatrix = matrix;
		}
	}
}
