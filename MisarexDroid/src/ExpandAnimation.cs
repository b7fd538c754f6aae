using Android.Views;
using Android.Views.Animations;

namespace Misarex.Droid
{
	/// <summary>
	/// Grows or shrinks a view's height from one value to another (a description that expands
	/// and collapses).
	/// </summary>
	public class ExpandAnimation : Animation
	{
		private readonly View view;
		private readonly int fromHeight;
		private readonly int toHeight;

		public ExpandAnimation(View view, int fromHeight, int toHeight)
		{
			this.view = view;
			this.fromHeight = fromHeight;
			this.toHeight = toHeight;
			Duration = 300;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			view.LayoutParameters.Height = (int)(fromHeight + (toHeight - fromHeight) * interpolatedTime);
			view.RequestLayout();
		}

		public override bool WillChangeBounds()
		{
			return true;
		}
	}
}
