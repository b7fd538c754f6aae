/*
 * Wraps a delegate as a Java task-completion listener; OnComplete forwards the task, skipping a
 * null delegate.
 */
namespace Misarex.Droid.AL {

	using System;
	using Android.Gms.Tasks;

	public class OnCompleteListener : Java.Lang.Object, IOnCompleteListener
	{
		readonly Action<Task> _onComplete;
		public OnCompleteListener (Action<Task> onComplete)
		{
			_onComplete = onComplete;
		}
		public void OnComplete(Task task)
		{
			_onComplete?.Invoke(task);
		}
	}
}
