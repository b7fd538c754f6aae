/*
 * Three manifest-declared broadcast receivers write diagnostics when the ringer mode changes, when
 * connectivity changes and after the device finishes booting; each tags its entry with a short
 * prefix (RMCR, NCR, BR) so the log shows which event produced it.
 */
using Android.App;
using Android.Content;

namespace Misarex.Droid.Receivers
{
    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { "android.media.RINGER_MODE_CHANGED" })]
    class RingerModeChangeReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // The volume configuration text from Helpers is logged through AppLogManager after the
            // prefix.
            var msg = Helpers.GetVolumenConfig(context);
            BL.Managers.AppLogManager.AddLog("RMCR " + msg);
        }
    }

    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { "android.net.conn.CONNECTIVITY_CHANGE" })]
    class NetworkChangeReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Helpers.LogNetworkConnection(context, "NCR");
        }
    }

    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class BootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Helpers.LogNetworkConnection(context, "BR");
            var prefAvisoGps = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean("pref_avisoGPS", false);
        }
    }
}
