namespace Misarex.Droid.Interfaces
{
    public interface IBatteryInfo
    {
        void StartSetting();
        /// <summary>
        /// Returns whether battery optimization is on for the app.
        /// </summary>
        bool CheckIsEnableBatteryOptimizations();
    }
}
