using Android.App;
using Android.Content;
using Firebase.Messaging;
using Misarex.Droid.Screens;

namespace Misarex.Droid
{
  /// <summary>
  /// A push notice opens AvisoDialogo with the message's data as extras: the ids it reads as
  /// ints, the rest as text.
  /// </summary>
  [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
  public class MyFirebaseMessagingService : FirebaseMessagingService
  {
    static readonly string[] IntKeys = { "tipoNotif", "infoID", "infoAsocID", "muniID", "catID" };

    public override void OnMessageReceived(RemoteMessage message)
    {
      var intent = new Intent(this, typeof(AvisoDialogo));
      intent.AddFlags(ActivityFlags.NewTask);
      foreach (var data in message.Data)
      {
        if (System.Array.IndexOf(IntKeys, data.Key) >= 0 && int.TryParse(data.Value, out int n))
          intent.PutExtra(data.Key, n);
        else
          intent.PutExtra(data.Key, data.Value);
      }
      StartActivity(intent);
    }
  }
}
