// Stand-in for Google Play Services as the Misarex app binds it (Xamarin.GooglePlayServices):
// Maps (a MapFragment whose GoogleMap keeps its markers and camera in memory), Location (the fused
// provider: the position the device is given, and updates when the device is given a new one; the
// settings check), Common (the API client, statuses) and Tasks. Only the members the app calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapFragment : Android.App.Fragment
    {
        GoogleMap map;
        public MapFragment() { }
        public void GetMapAsync(IOnMapReadyCallback callback) => Looper.MainLooper.Post(() => callback.OnMapReady(map ??= new GoogleMap()));
        internal GoogleMap Map => map;
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1, MapTypeSatellite = 2, MapTypeTerrain = 3, MapTypeHybrid = 4;
        internal readonly List<Marker> Markers = new List<Marker>();
        internal GoogleMap() { }

        public bool MyLocationEnabled { get; set; }
        public int MapType { get; set; } = MapTypeNormal;
        public UiSettings UiSettings { get; } = new UiSettings();
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);
        public event EventHandler<MapClickEventArgs> MapClick;
        /// <summary>
        /// Nothing in this stub raises MarkerDragEnd, while the real map raises it when the user
        /// lets go of a dragged marker.
        /// </summary>
        public event EventHandler<MarkerDragEndEventArgs> MarkerDragEnd;

        public void MoveCamera(CameraUpdate update) => CameraPosition = update.Position;
        /// <summary>A tap on the map at that point.</summary>
        internal void Click(LatLng point) => MapClick?.Invoke(this, new MapClickEventArgs(point));
        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker { Position = options.Position, IsDraggable = options.IsDraggable };
            Markers.Add(m);
            return m;
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }
        public class MarkerDragEndEventArgs : EventArgs
        {
            public MarkerDragEndEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool CompassEnabled { get; set; } = true;
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(CameraPosition position) { Position = position; }
        internal CameraPosition Position { get; }
    }

    public sealed class CameraUpdateFactory : Java.Lang.Object
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(new CameraPosition(latLng, zoom));
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => FormattableString.Invariant($"lat/lng: ({Latitude},{Longitude})");
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom) { Target = target; Zoom = zoom; }
        public LatLng Target { get; }
        public float Zoom { get; }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public bool IsDraggable { get; private set; }
        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions Draggable(bool draggable) { IsDraggable = draggable; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        internal Marker() { }
        public LatLng Position { get; set; }
        public bool IsDraggable { get; set; }
    }
}

namespace Android.Gms.Common
{
    public sealed class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        /// <summary>
        /// The error code is fixed at Success in this stub, whereas a real ConnectionResult carries
        /// the reason a connection failed.
        /// </summary>
        public int ErrorCode { get; } = Success;
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object { internal Api() { } }

    public sealed class CommonStatusCodes
    {
        public const int Success = 0, ResolutionRequired = 6;
    }

    public sealed class Statuses : Java.Lang.Object
    {
        internal Statuses(int code) { StatusCode = code; }
        public int StatusCode { get; }
        public bool IsSuccess => StatusCode == CommonStatusCodes.Success;

        /// <summary>The system's "turn on location" dialog, which the stand-in device cannot
        /// answer: the activity hears it was cancelled.</summary>
        public void StartResolutionForResult(Activity activity, int requestCode)
        {
            Host.Print("NOTE: the system asks to turn on location; the stand-in device answers no (use `gps LAT LNG`)");
            Looper.MainLooper.Post(() => { if (!activity.IsDestroyed) activity.DoActivityResult(requestCode, Result.Canceled, null); });
        }
    }

    /// <summary>A finished call's status, which the app awaits.</summary>
    public class PendingResult : Java.Lang.Object
    {
        readonly Statuses status;
        internal PendingResult(Statuses status) { this.status = status; }
        public TaskAwaiter<Statuses> GetAwaiter() => System.Threading.Tasks.Task.FromResult(status).GetAwaiter();
    }

    public abstract class GoogleApiClient : Java.Lang.Object
    {
        public abstract void Connect();
        public abstract void Disconnect();

        public interface IConnectionCallbacks : IJavaObject
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener : IJavaObject
        {
            void OnConnectionFailed(Android.Gms.Common.ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            readonly List<IConnectionCallbacks> callbacks = new List<IConnectionCallbacks>();
            public Builder(Context context) { }
            public Builder AddApi(Api api) => this;
            public Builder AddConnectionCallbacks(IConnectionCallbacks listener) { callbacks.Add(listener); return this; }
            /// <summary>
            /// The listener is dropped here, so OnConnectionFailed never runs, whereas the real
            /// client calls it when connecting fails.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;
            public GoogleApiClient Build() => new Client(callbacks.ToArray());
        }

        /// <summary>Play Services are there: connecting succeeds, on the UI thread.</summary>
        sealed class Client : GoogleApiClient
        {
            readonly IConnectionCallbacks[] callbacks;
            internal Client(IConnectionCallbacks[] callbacks) { this.callbacks = callbacks; }
            public override void Connect() => Looper.MainLooper.Post(() => { foreach (var c in callbacks) c.OnConnected(null); });
            /// <summary>
            /// Disconnect does nothing in this stub, so listeners added through
            /// RequestLocationUpdates keep hearing new positions, whereas the real client closes
            /// its connection.
            /// </summary>
            public override void Disconnect() { }
        }
    }
}

namespace Android.Gms.Location
{
    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public LocationRequest() { }
        public long Interval { get; private set; } = 3600000;
        public long FastestInterval { get; private set; } = 600000;
        public int Priority { get; private set; } = 102;
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
    }

    public sealed class LocationSettingsRequest : Java.Lang.Object
    {
        LocationSettingsRequest() { }
        public sealed class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The request is dropped here, so the settings check ignores its priority and
            /// intervals, whereas Play Services checks the device against the requests that were
            /// added.
            /// </summary>
            public Builder AddLocationRequest(LocationRequest request) => this;
            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public sealed class LocationSettingsResult : Java.Lang.Object
    {
        internal LocationSettingsResult(Statuses status) { Status = status; }
        public Statuses Status { get; }
    }

    public interface IFusedLocationProviderApi : IJavaObject
    {
        PendingResult RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener);
    }

    public interface ISettingsApi : IJavaObject
    {
        System.Threading.Tasks.Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest locationSettingsRequest);
    }

    public interface IFusedLocationProviderClient : IJavaObject
    {
        Android.Gms.Tasks.Task GetLastLocation();
    }

    public static class LocationServices
    {
        public static readonly Api API = new Api();
        public static IFusedLocationProviderApi FusedLocationApi { get; } = new Fused();
        public static ISettingsApi SettingsApi { get; } = new Settings();
        /// <summary>
        /// The activity is ignored and every call returns the same shared provider in this stub,
        /// whereas Play Services returns a new client for each call.
        /// </summary>
        public static IFusedLocationProviderClient GetFusedLocationProviderClient(Activity activity) => (Fused)FusedLocationApi;

        /// <summary>Where the device is, or null when it has not been given a position.</summary>
        internal static Android.Locations.Location Here() =>
            Host.GpsLatitude is double lat && Host.GpsLongitude is double lng
                ? new Android.Locations.Location("fused") { Latitude = lat, Longitude = lng, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), Accuracy = 5 }
                : null;

        sealed class Fused : Java.Lang.Object, IFusedLocationProviderApi, IFusedLocationProviderClient
        {
            readonly List<ILocationListener> listeners = new List<ILocationListener>();
            internal Fused() { Host.GpsMoved += Moved; }

            /// <summary>
            /// The client and request are ignored in this stub: updates arrive only when the device
            /// is given a new position, not at the request's interval or priority as on a real
            /// device.
            /// </summary>
            public PendingResult RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener)
            {
                lock (listeners) listeners.Add(listener);
                return new PendingResult(new Statuses(CommonStatusCodes.Success));
            }

            public Android.Gms.Tasks.Task GetLastLocation() => new Android.Gms.Tasks.Done(Here());

            /// <summary>Each listener hears the new position on the UI thread; those of finished
            /// activities are dropped.</summary>
            void Moved() => Looper.MainLooper.Post(() =>
            {
                ILocationListener[] now;
                lock (listeners) { listeners.RemoveAll(l => l is Activity a && a.IsDestroyed); now = listeners.ToArray(); }
                var here = Here();
                if (here != null) foreach (var l in now) l.OnLocationChanged(here);
            });
        }

        /// <summary>The location settings are satisfied once the device has a position.</summary>
        sealed class Settings : Java.Lang.Object, ISettingsApi
        {
            public System.Threading.Tasks.Task<LocationSettingsResult> CheckLocationSettingsAsync(GoogleApiClient client, LocationSettingsRequest request) =>
                System.Threading.Tasks.Task.FromResult(new LocationSettingsResult(new Statuses(Here() != null ? CommonStatusCodes.Success : CommonStatusCodes.ResolutionRequired)));
        }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnCompleteListener : IJavaObject
    {
        void OnComplete(Task task);
    }

    public abstract class Task : Java.Lang.Object
    {
        public abstract Task AddOnSuccessListener(Activity activity, IOnSuccessListener listener);
    }

    /// <summary>A task that has already succeeded: listeners hear on the UI thread, while their
    /// activity lives.</summary>
    internal sealed class Done : Task
    {
        readonly Java.Lang.Object result;
        internal Done(Java.Lang.Object result) { this.result = result; }
        public override Task AddOnSuccessListener(Activity activity, IOnSuccessListener listener)
        {
            Looper.MainLooper.Post(() => { if (!activity.IsDestroyed) listener.OnSuccess(result); });
            return this;
        }
    }
}
