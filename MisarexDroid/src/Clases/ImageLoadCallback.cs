/*
 * Adapts Picasso's load callback to two delegates, running the success or error action when
 * Picasso reports the outcome; a null action is skipped.
 */
using System;
using Android.Runtime;
using Square.Picasso;

namespace Misarex.Droid.Clases
{
	public class ImageLoadCallback : Java.Lang.Object, ICallback
	{
		private Action onSuccess;
		private Action onError;

		public ImageLoadCallback(Action onSuccess, Action onError)
		{
			this.onSuccess = onSuccess;
			this.onError = onError;
		}

		public void OnError()
		{
			onError?.Invoke();
		}

		public void OnSuccess()
		{
			onSuccess?.Invoke();
		}
	}
}
