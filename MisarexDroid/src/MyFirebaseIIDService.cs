/*
 * Listens for Firebase instance-ID token refreshes and forwards each new token to the app's server
 * through QueryServer, tagged as an android client and bounded by the shared online timeout.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Firebase.Iid;
using Misarex.BL.Managers;
using Misarex.SAL;

namespace Misarex.Droid
{
  [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
  public class MyFirebaseIIDService : FirebaseInstanceIdService
  {
    const string TAG = "MyFirebaseIIDService";
    public override void OnTokenRefresh()
    {
      var refreshedToken = FirebaseInstanceId.Instance.Token;
      Log.Debug(TAG, "Refreshed token: " + refreshedToken);
      SendRegistrationToServer(refreshedToken);
    }
    void SendRegistrationToServer(string token)
    {
      QueryServer.RegisterOnServer(token, "android", Misarex.Constants.TimeoutOnline);
    }
  }
}
