/*
 * Measures an image view so that its width follows its height while keeping the drawable's aspect
 * ratio. When there is no drawable, or its intrinsic height is not positive, the normal ImageView
 * measurement is used instead.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace Misarex.Droid
{
	public class DynWidthImageView : ImageView
	{
		public DynWidthImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{}

		public DynWidthImageView(Context context) : base(context)
		{}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var d = Drawable;

			if(d != null && d.IntrinsicHeight > 0)
			{
				var height = MeasureSpec.GetSize(heightMeasureSpec);
				// The width is rounded up: a 100 px height with a 300×200 drawable gives
				// 100*300/200 = 150.
				var width = (int)Math.Ceiling((float)height * d.IntrinsicWidth / d.IntrinsicHeight);

				SetMeasuredDimension(width, height);
			}
			else
			{
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			}
		}
	}
}
