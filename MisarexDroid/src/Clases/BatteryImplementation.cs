/*
 * Checks whether the Android power manager exempts this app's package from battery optimization,
 * and opens the system list where the user can change that exemption.
 */
using Android.Content;
using Android.OS;
using Misarex.Droid.Interfaces;

namespace Misarex.Droid.Clases
{
    public class BatteryImplementation : IBatteryInfo
    {
        private Context context;

        public BatteryImplementation(Context ctx){
            context = ctx;
        }
        public bool IsIgnoringBatteryOptimizations()
        {
            PowerManager powerManager = (PowerManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.PowerService);
            return powerManager.IsIgnoringBatteryOptimizations(MisarexApp.MisarexPackageName);
        }

        public void StartSetting()
        {
            Intent intent = new Intent();
            intent.SetAction(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);
            // NewTask is required because the activity is started from the application context,
            // not from an activity.
            intent.SetFlags(ActivityFlags.NewTask);
            context.ApplicationContext.StartActivity(intent);
        }
    }
}
