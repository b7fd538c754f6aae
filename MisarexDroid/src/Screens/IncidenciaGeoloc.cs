/*
 * Lets the user pick an incident location on a hybrid map and hands it back to the calling screen.
 * OnCreate reads optional starting coordinates from the intent, themes the header, requests the
 * map asynchronously and connects a Play Services client. OnMapReady then places a draggable
 * marker. OnConnected either geocodes the passed coordinates or fetches the device location and
 * subscribes to updates. Map taps, marker drags and location fixes all move that one marker, and
 * Next returns the marker's position with the last geocoded address.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Widget;
using Misarex.Core;
using Misarex.Droid.Clases;

namespace Misarex.Droid.Screens
{
    [Activity(Label = "IncidenciaGeoloc", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class IncidenciaGeoloc : BaseScreen, IOnMapReadyCallback, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, Android.Gms.Location.ILocationListener
	{
		/// <summary>
		/// Assigned only in OnMapReady. It is null until the map fragment has delivered its map,
		/// and SetLocationInMap and OnConnected both guard against that.
		/// </summary>
		private GoogleMap GMap;
		/// <summary>
		/// Built and connected in OnCreate and disconnected in OnDestroy. Its connection triggers
		/// OnConnected, and both the settings check and the update request run through it.
		/// </summary>
		private GoogleApiClient googleApiClient;
		/// <summary>
		/// The single draggable marker created in OnMapReady. Its position, not the Latitude and
		/// Longitude fields, is what Next returns.
		/// </summary>
		private Marker marker;
        private static readonly int ZOOM = 19;
        /// <summary>
        /// Starting coordinates from the intent. A value of 0.0 in either one means none were
        /// passed, so a point at exactly zero latitude or zero longitude falls back to the device
        /// location.
        /// </summary>
        double Latitude;
        double Longitude;

        protected EditText txtAddress;

        protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.IncidenciaGeoloc);

			// callFrom only selects which category styles the screen. Any value other than
			// "Mascotas", including null, uses the incidents category and leaves the Next button's
			// color unchanged.
			string callingPage = Intent.GetStringExtra("callFrom");
			Latitude = Intent.GetDoubleExtra("lat", 0.0);
			Longitude = Intent.GetDoubleExtra("lng", 0.0);

			var btnNext = FindViewById<Button>(Resource.Id.IncidenciaGeolocbtnNext);
			var BtnBack = FindViewById<Button>(Resource.Id.IncidenciaGeolocbtnVolver);

			Misarex.BL.CategoriaInfo categoryInfo;
			if (callingPage == "Mascotas")
			{
                categoryInfo = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo("es", Misarex.Constants.IdCatMascotas, ((MisarexApp)Application).CodigoMuni);
				// Category colors are stored without the leading hash, so a value such as FF8800
				// becomes #FF8800. An empty value falls back to the default blue.
				Android.Graphics.Color colorCategoria = string.IsNullOrEmpty(categoryInfo.Color) ? Resources.GetColor(Resource.Color.default_misarexBlue) : Android.Graphics.Color.ParseColor("#" + categoryInfo.Color);

				FindViewById(Resource.Id.IncidenciaGeoloctopbar).SetBackgroundColor(colorCategoria);
				btnNext.SetBackgroundColor(colorCategoria);
			}
			else
			{
                categoryInfo = Misarex.BL.Managers.CategoriasManager.GetCategoriaInfo("es", Misarex.Constants.IdCatIncidencias, ((MisarexApp)Application).CodigoMuni);

				if (!string.IsNullOrEmpty(categoryInfo.Color))
				{
                    FindViewById(Resource.Id.IncidenciaGeoloctopbar).SetBackgroundColor(Android.Graphics.Color.ParseColor("#" + categoryInfo.Color));
				}
			}

			// The address field is hidden, yet every geocoding call still fills its Text, and that
			// text is sent back as the "address" extra.
			txtAddress = FindViewById<EditText>(Resource.Id.IncidenciaGeoloctxtAddress);
			txtAddress.Visibility = Android.Views.ViewStates.Gone;

            // The back button is labelled with the category name, which is why both branches above
            // must assign categoryInfo.
            BtnBack.Text = categoryInfo.Nombre;
			BtnBack.Click += (sender, e) =>
				 {
					OnBackPressed();
				};

			Typefaces.Set(BtnBack, TF.BebasNeue);
			ConfigCabecera(LocalClassName);

			btnNext.Click += (sender, e) =>
			{
				// marker is set only in OnMapReady, so Next does nothing before the map has loaded.
				if (this.marker == null)
					return;
				var resultIntent = new Intent(this, typeof(IncidenciaRellenar));
				resultIntent.PutExtra("address", this.txtAddress.Text);
				resultIntent.PutExtra("lat", this.marker.Position.Latitude);
				resultIntent.PutExtra("lng", this.marker.Position.Longitude);
				
				SetResult(Result.Ok, resultIntent);
				this.Finish();
			};

			// The map and the location client start independently, so OnMapReady and OnConnected
			// can arrive in either order.
			SetUpMap();

			// GPS
			googleApiClient = new GoogleApiClient.Builder(this)
				.AddApi(LocationServices.API)
				.AddConnectionCallbacks(this)
				.AddOnConnectionFailedListener(this)
				.Build();

			googleApiClient.Connect();
		}

		protected override void OnDestroy()
		{
			googleApiClient.Disconnect();
			base.OnDestroy();
		}

		private void SetUpMap()
		{
			if(GMap == null)
			{
				FragmentManager.FindFragmentById<MapFragment>(Resource.Id.IncidenciaGeolocMapFragment).GetMapAsync(this);
			}
		}

		public void OnMapReady(GoogleMap googleMap)
		{
			GMap = googleMap;

			GMap.MyLocationEnabled = true;
			GMap.MapType = GoogleMap.MapTypeHybrid;
			GMap.UiSettings.ZoomControlsEnabled = true;
			GMap.UiSettings.CompassEnabled = false;

			// The caller's coordinates, else the app-wide last location, are the first camera and
			// marker position before this screen has a fix of its own.
			var lastKnownLocation = ((MisarexApp)Application).LastLocation;
            // Either coordinate being 0.0 selects the app-wide location, which matches the test
            // OnConnected uses.
            var latLng = Latitude != 0.0 && Longitude != 0.0 ? new LatLng(Latitude, Longitude) : new LatLng(lastKnownLocation.Latitude, lastKnownLocation.Longitude);

			// A tap moves the marker first and then replaces the address with the reverse-geocoded
			// one for the tapped point.
			GMap.MapClick += async (sender, e) =>
			{
				SetLocationInMap(e.Point);
				this.txtAddress.Text = await Misarex.Core.Helpers.GetGeocodingAddressFromGMaps(e.Point.Latitude, e.Point.Longitude);
			};


			// The drag has already moved the marker itself, so only the address needs updating
			// here.
			GMap.MarkerDragEnd += async (sender, e) =>
			{
				this.txtAddress.Text = await Misarex.Core.Helpers.GetGeocodingAddressFromGMaps(e.Marker.Position.Latitude, e.Marker.Position.Longitude);
			};

			GMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, ZOOM));

			// add marker at starting point
			var markerOptions = new MarkerOptions()
				.SetPosition(latLng)
				.Draggable(true);
			marker = GMap.AddMarker(markerOptions);
		}

		private void SetLocationInMap(Android.Locations.Location location)
		{
			SetLocationInMap(location.Latitude, location.Longitude);
		}
		private void SetLocationInMap(double latitude, double longitude)
		{
			var latlng = new LatLng(latitude, longitude);
			SetLocationInMap(latlng);
		}
		/// <summary>
		/// Does nothing until both the map and the marker exist, so positions that arrive before
		/// OnMapReady are dropped instead of failing.
		/// </summary>
		private void SetLocationInMap(LatLng latlng)
		{
			if(GMap != null && this.marker != null)
			{
				this.marker.Position = latlng;
			}
		}

		async Task RequestLocationUpdates()
		{
			// Asks for high-accuracy updates about every 10 s, and accepts them as often as every
			// 1 s.
			var locationRequest = new LocationRequest()
				.SetInterval(10000)
				.SetFastestInterval(1000)
				.SetPriority(LocationRequest.PriorityHighAccuracy);

			if (await CheckLocationAvailability(locationRequest)) {
				await LocationServices.FusedLocationApi.RequestLocationUpdates(googleApiClient, locationRequest, this);
			}
		}
		/// <summary>
		/// Returns true only when the current device settings satisfy the request. When the user
		/// can fix the settings, the system dialog opens with request code 101 and false is
		/// returned, so updates start later from OnActivityResult. Otherwise a toast is shown and
		/// no updates are requested.
		/// </summary>
		async Task<bool> CheckLocationAvailability(LocationRequest locationRequest) {
			var locationSettingsRequest = new LocationSettingsRequest.Builder().AddLocationRequest(locationRequest).Build();
			var result = await LocationServices.SettingsApi.CheckLocationSettingsAsync(googleApiClient, locationSettingsRequest);

			if (!result.Status.IsSuccess) {
				if (result.Status.StatusCode == CommonStatusCodes.ResolutionRequired) {
					result.Status.StartResolutionForResult(this, 101);
				}
				else {
					Toast.MakeText(this, "Servicio de localización no disponible.", ToastLength.Long).Show();
				}
				return false;
			}
			return true;
		}
		public void OnConnectionSuspended(int cause)
		{
			System.Console.WriteLine("GooglePlayServices Connection Suspended: {0}", cause);
		}
		public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
		{
			System.Console.WriteLine("GooglePlayServices Connection Failed: {0}", result);
		}

		public async void OnConnected(Bundle connectionHint)
		{
            if (Latitude != 0.0 && Longitude != 0.0)
            {
                SetLocationInMap(Latitude, Longitude);

                // GMap is assigned asynchronously in OnMapReady, so it can still be null when this
                // runs; OnMapReady then starts at these coordinates itself.
                GMap?.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(Latitude, Longitude), ZOOM));
                this.txtAddress.Text = await Misarex.Core.Helpers.GetGeocodingAddressFromGMaps(Latitude, Longitude);
            }
            else
            {
                // No coordinates were passed, so the last known device location, when there is
                // one, moves the marker and fills the address.
                IFusedLocationProviderClient fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(this);
                var locationOnSuccessListener = new
                    LocationOnSuccessListener((lastLocation) =>
                    {
                        if (lastLocation != null)
                        {
                            HandleLocation(lastLocation);
                        }
                        else
                        {
                            Toast.MakeText(this, "No se ha podido obtener la ubicación, revise los permisos" , ToastLength.Long).Show();
                        }
                    });

                fusedLocationProviderClient.GetLastLocation().AddOnSuccessListener(this, locationOnSuccessListener);

                // Then the marker follows the device as it moves.
                await RequestLocationUpdates();
            }
        }

		/// <summary>
		/// Code 101 is the settings dialog started in CheckLocationAvailability. Accepting it
		/// retries RequestLocationUpdates, which checks the settings again before subscribing.
		/// </summary>
		protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// resultCode good
			if (requestCode == 101)
			{
				if (resultCode == Result.Ok)
				{
					await RequestLocationUpdates();
				}
				else
				{
					Toast.MakeText(this, "Failed to resolve Location Settings changes", ToastLength.Long).Show();
				}
			}

		}
		private async void HandleLocation(Android.Locations.Location location)
		{
			if (location != null)
			{
                SetLocationInMap(location);

                var latlng = new LatLng(location.Latitude, location.Longitude);
                this.txtAddress.Text = await Misarex.Core.Helpers.GetGeocodingAddressFromGMaps(latlng.Latitude, latlng.Longitude);
			}
		}

		/// <summary>
		/// Periodic fixes only move the marker. The address keeps its last geocoded value until the
		/// next tap or drag.
		/// </summary>
		public void OnLocationChanged(Android.Locations.Location location)
		{
			// Handle your location updates here
			SetLocationInMap(location);
		}

	}
}
