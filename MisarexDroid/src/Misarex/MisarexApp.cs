/*
 * Holds the app-wide Android Application instance, which caches municipality, GPS postal-code and
 * last-location values in fields and persists each of them to the default shared preferences. Each
 * getter loads its preference lazily while the field still holds its unset value (0 or null), and
 * each setter writes the field and commits at once, so later reads come from memory. OnCreate
 * hooks global handlers that send unhandled and unobserved task exceptions to AppLogManager, and
 * Dispose removes them. LocationInfo is a small snapshot of an Android Location, used to persist
 * the last location as primitive values.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Android.Content;
using Android.Preferences;
using Android.Locations;
using Misarex.BL.Managers;

namespace Misarex
{
	/// <summary>
	/// Debuggable = false marks the application as not debuggable in the generated manifest.
	/// </summary>
	[Application(Debuggable = false)]
	public class MisarexApp : Application
	{
		/// <summary>
		/// Assigned in the constructor, so other code can reach the running instance without a
		/// Context; it is null until Android constructs the application.
		/// </summary>
		public static MisarexApp Current { get; private set; }
		public static String MisarexPackageName;

		/// <summary>
		/// Constructor the runtime uses to wrap the Java object; it only resets the caches, so each
		/// persisted property is loaded from preferences on its first read.
		/// </summary>
		public MisarexApp(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		: base(handle, transfer)
		{
			Current = this;

		  this._codigoMuni = 0;
		  this._poblacionMuni = null;
		  this._provinciaMuni = null;

		  this._lastLocation = null;
		}

    #region Propiedades Persistidas

		/// <summary>
		/// 0 and null act as "not loaded yet" markers for these caches, and the getters below
		/// reload from preferences whenever a field still holds one.
		/// </summary>
		private int _codigoMuni;
    private String _poblacionMuni;
    private String _provinciaMuni;
    private int _codigoPostalGPS;
    private int _lastCodigoPostalGPS;
    private LocationInfo _lastLocation;

		public int CodigoMuni
		{
			get
			{
        // A stored code of 0, which is also the default when the key is absent, is never kept in
        // the cache, so every read of it goes back to preferences.
        if (this._codigoMuni == 0)
        {
          var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
          this._codigoMuni = prefs.GetInt("App_codigoMuni", 0);
        }
				return this._codigoMuni;
			}
			set
			{
				this._codigoMuni = value;

        var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
        var prefEditor = prefs.Edit();
        prefEditor.PutInt("App_codigoMuni", this._codigoMuni);
        // Commit writes synchronously, so the value is stored before the setter returns.
        prefEditor.Commit();
			}
		}

    public String PoblacionMuni
    {
      get
      {
        if (this._poblacionMuni == null)
        {
          var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
          // This text is returned until a municipality has been saved.
          this._poblacionMuni = prefs.GetString("App_poblacionMuni", "Su Municipio");
        }
        return this._poblacionMuni;
      }
      set
      {
        this._poblacionMuni = value;

        var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
        var prefEditor = prefs.Edit();
        prefEditor.PutString("App_poblacionMuni", this._poblacionMuni);
        prefEditor.Commit();
      }
    }

    public String ProvinciaMuni
    {
      get
      {
        if (this._provinciaMuni == null)
        {
          var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
          this._provinciaMuni = prefs.GetString("App_provinciaMuni", string.Empty);
        }
        return this._provinciaMuni;
      }
      set
      {
        this._provinciaMuni = value;

        var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
        var prefEditor = prefs.Edit();
        prefEditor.PutString("App_provinciaMuni", this._provinciaMuni);
        prefEditor.Commit();
      }
    }

    /// <summary>
    /// Uses the same keys as the three property setters, so the getters read back exactly what this
    /// stores.
    /// </summary>
    public void SetMuniValues(int codigoMuni, String poblacionMuni, String provinciaMuni)
    {
      // sólo para guardar todos juntos con un solo commit
      this._codigoMuni = codigoMuni;
      this._poblacionMuni = poblacionMuni;
      this._provinciaMuni = provinciaMuni;

      var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
      var prefEditor = prefs.Edit();
      prefEditor.PutInt("App_codigoMuni", this._codigoMuni);
      prefEditor.PutString("App_poblacionMuni", this._poblacionMuni);
      prefEditor.PutString("App_provinciaMuni", this._provinciaMuni);
      prefEditor.Commit();
    }

    public int CodigoPostalGPS
    {
      get
      {
        // The preference default is -1, so a missing key is cached as -1 and not read again; only
        // a stored 0 makes later reads go back to preferences.
        if (this._codigoPostalGPS == 0)
        {
          var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
          this._codigoPostalGPS = prefs.GetInt("App_codigoPostalGPS", -1);
        }
        return this._codigoPostalGPS;
      }
      set
      {
        this._codigoPostalGPS = value;
        var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
        var prefEditor = prefs.Edit();
        prefEditor.PutInt("App_codigoPostalGPS", this._codigoPostalGPS);
        prefEditor.Commit();
      }
    }

    /// <summary>
    /// Follows the same lazy-load rule and -1 default as CodigoPostalGPS, under its own key.
    /// </summary>
    public int LastCodigoPostalGPS
    {
      get
      {
        if (this._lastCodigoPostalGPS == 0)
        {
          var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
          this._lastCodigoPostalGPS = prefs.GetInt("App_lastCodigoPostalGPS", -1);
        }
        return this._lastCodigoPostalGPS;
      }
      set
      {
        this._lastCodigoPostalGPS = value;
        var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
        var prefEditor = prefs.Edit();
        prefEditor.PutInt("App_lastCodigoPostalGPS", this._lastCodigoPostalGPS);
        prefEditor.Commit();
      }
    }

    public LocationInfo LastLocation
    {
      get
      {
        // On first read the object is rebuilt from five separate keys; if nothing was stored it
        // comes back with zero coordinates, time 0 and an empty provider instead of null, so null
        // cannot signal "no location".
        if (this._lastLocation == null)
        {
          this._lastLocation = new LocationInfo();
          var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
          this._lastLocation.Latitude = prefs.GetFloat("App_lastLocation_Latitude", 0);
          this._lastLocation.Longitude = prefs.GetFloat("App_lastLocation_Longitude", 0);
          this._lastLocation.Time = prefs.GetLong("App_lastLocation_Time", 0);
          this._lastLocation.Accuracy = prefs.GetFloat("App_lastLocation_Accuracy", 0);
          this._lastLocation.Provider = prefs.GetString("App_lastLocation_Provider", String.Empty);
        }
        return this._lastLocation;
      }
      set
      {
        // The object is kept by reference, so later changes to it show up through LastLocation but
        // are not persisted until the setter runs again.
        this._lastLocation = value;

        var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
        var prefEditor = prefs.Edit();
        prefEditor.PutFloat("App_lastLocation_Latitude", this._lastLocation.Latitude);
        prefEditor.PutFloat("App_lastLocation_Longitude", this._lastLocation.Longitude);
        prefEditor.PutLong("App_lastLocation_Time", this._lastLocation.Time);
        prefEditor.PutFloat("App_lastLocation_Accuracy", this._lastLocation.Accuracy);
        prefEditor.PutString("App_lastLocation_Provider", this._lastLocation.Provider);
        prefEditor.Commit();
      }
    }

    #endregion

		/// <summary>
		/// Runs once when the process starts, before any activity or service.
		/// </summary>
		public override void OnCreate()
		{
			base.OnCreate();

			// Registro los handlers generales de errores no controlados
			AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
			// Catches exceptions from faulted tasks that were never awaited or inspected, raised
			// when such a task is finalized.
			TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

      // Set in OnCreate, so MisarexPackageName is null until the application has been created.
      MisarexPackageName = this.ApplicationContext.PackageName;
      global::Android.Util.Log.Debug("Misarex", "Package Name Obtenido:" + MisarexPackageName);
		}

		/// <summary>
		/// Unhooks both static event handlers so the static events stop referencing this instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			AppDomain.CurrentDomain.UnhandledException -= HandleUnhandledException;
			TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Only logs the message and stack trace through AppLogManager.
		/// </summary>
		protected void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
		{
			var exception = (Exception)args.ExceptionObject;
			AppLogManager.AddLog("Unhandled Exception: " + exception.Message + "\n" + exception.StackTrace);
		}

		/// <summary>
		/// Static because it uses no instance state; the exception here is the task's
		/// AggregateException.
		/// </summary>
		static void TaskSchedulerOnUnobservedTaskException(object sender,
														   UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
		{
			var exception = unobservedTaskExceptionEventArgs.Exception;
			AppLogManager.AddLog("OnUnobservedTask Exception: " + exception.Message + "\n" + exception.StackTrace);
		}
	}

  /// <summary>
  /// Plain data copy of an Android Location, kept in LastLocation so it can be stored as primitive
  /// preference values.
  /// </summary>
  public class LocationInfo
  {
    public LocationInfo()
    {
    }
    public LocationInfo(Location loc)
    {
      // Coordinates are narrowed from double to float to match PutFloat, keeping about seven
      // significant digits, so 40.416775 is stored as about 40.41678.
      this.Latitude = (float)loc.Latitude;
      this.Longitude = (float)loc.Longitude;
      // Time is the fix time in milliseconds since the Unix epoch, as given by Location.Time.
      this.Time = loc.Time;
      this.Accuracy = loc.Accuracy;
      this.Provider = loc.Provider;
    }

    public float Latitude { get; set; }
    public float Longitude { get; set; }
    public long Time { get; set; }
    public float Accuracy { get; set; }
    public String Provider { get; set; }
  }
}
