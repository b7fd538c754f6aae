namespace Misarex.Droid.Interfaces
{
    public interface IBatteryInfo
    {
        void StartSetting();
        /// <summary>
        /// Returns whether the app is exempt from battery optimization.
        /// </summary>
        bool IsIgnoringBatteryOptimizations();
    }
}
