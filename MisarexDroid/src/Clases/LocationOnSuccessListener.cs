/*
 * Adapts a Google Play services task success listener to a delegate, passing the task result on as
 * an Android Location; a result that isn't a Location, or null, arrives as null.
 */
using Android.Gms.Tasks;
using Android.Locations;
using Android.Runtime;
using System;

namespace Misarex.Droid.Clases
{
    public class LocationOnSuccessListener : Java.Lang.Object, IOnSuccessListener
    {
        private readonly Action<Location> _onLocationObtained;

        public LocationOnSuccessListener(Action<Location> onLocationObtained)
        {
            _onLocationObtained = onLocationObtained;
        }

        public void OnSuccess(Java.Lang.Object location)
        {
            var androidLocation = location as Location;
            _onLocationObtained?.Invoke(androidLocation);
        }
    }
}
