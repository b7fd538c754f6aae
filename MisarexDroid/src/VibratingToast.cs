/*
 * Vibrates for 300 ms and shows a standard text toast when constructed.
 */
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Misarex.Droid
{
	class VibratingToast : Toast
	{
		public VibratingToast(Context context, string text, ToastLength duration) : base(context)
		{
			var v = (Vibrator) context.GetSystemService(Context.VibratorService);
			v.Vibrate(300);
			MakeText(context, text, duration).Show();
		}
	}
}
