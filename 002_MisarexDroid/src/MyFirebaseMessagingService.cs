using Android.App;
using Android.Content;
using Firebase.Messaging;
using Misarex.Droid.Screens;

namespace Misarex.Droid
{
  /// <summary>
  /// A push notice opens AvisoDialogo with the message's data as extras (numbers as ints).
  /// </summary>
  [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
  public class MyFirebaseMessagingService : FirebaseMessagingService
  {
    public override void OnMessageReceived(RemoteMessage message)
    {
      var intent = new Intent(this, typeof(AvisoDialogo));
      intent.AddFlags(ActivityFlags.NewTask);
      foreach (var data in message.Data)
      {
        if (int.TryParse(data.Value, out int n))
          intent.PutExtra(data.Key, n);
        else
          intent.PutExtra(data.Key, data.Value);
      }
      StartActivity(intent);
    }
  }
}
