/*
 * Measures an image view so that its height follows its width while keeping the drawable's aspect
 * ratio. When there is no drawable, or its intrinsic width is not positive, the normal ImageView
 * measurement is used instead.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace Misarex.Droid
{
	public class DynHeightImageView : ImageView
	{
		public DynHeightImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{}

		public DynHeightImageView(Context context) : base(context)
		{}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var d = Drawable;

			if(d != null && d.IntrinsicWidth > 0)
			{
				var width = MeasureSpec.GetSize(widthMeasureSpec);
				// The height is rounded up: a 300 px width with a 200×100 drawable gives
				// 300*100/200 = 150.
				var height = (int)Math.Ceiling((float)width * d.IntrinsicHeight / d.IntrinsicWidth);

				SetMeasuredDimension(width, height);
			}
			else
			{
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			}
		}
	}
}
