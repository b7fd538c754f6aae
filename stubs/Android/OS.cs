// Stand-in for Mono.Android's Android.OS, Android.Database, Android.Util, Android.Net, Android.Locations,
// Android.Telephony, Android.Media, Android.Provider and Android.Views.InputMethods: only the
// members the Misarex app calls. The UI thread (Looper) is a real thread with a message queue
// and a SynchronizationContext, as on a phone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// Imitates the Android OS types the app uses. A single main Looper runs queued actions on its
    /// own background thread, ordered by due time and then by posting order. Handler, UiContext and
    /// LocationManager all post onto that looper. MyLooper returns a looper only when called on
    /// that main thread, unlike Android, where any thread that called Looper.prepare has its own
    /// looper.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        sealed class Item { internal long Due, Seq; internal Action Run; internal object Token; }
        static Looper main;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        readonly List<Item> items = new List<Item>();
        internal System.Threading.Thread Thread;
        long seq, ticks;
        bool running;

        Looper() { }
        public static Looper MainLooper => main;
        public static Looper MyLooper() => main != null && main.OnThread ? main : null;
        public bool IsCurrentThread => OnThread;
        internal bool OnThread => System.Threading.Thread.CurrentThread == Thread;
        internal static long Now => clock.ElapsedMilliseconds;
        internal long Ticks { get { lock (items) return ticks; } }

        internal static void StartMain()
        {
            if (main != null) return;
            main = new Looper();
            main.Thread = new System.Threading.Thread(main.Loop) { IsBackground = true, Name = "main" };
            main.Thread.Start();
        }

        internal void Post(Action action, long delayMs = 0, object token = null)
        {
            lock (items)
            {
                items.Add(new Item { Due = Now + Math.Max(0, delayMs), Seq = seq++, Run = action, Token = token });
                ticks++;
                Monitor.PulseAll(items);
            }
        }

        internal void Remove(Func<object, Action, bool> match)
        {
            lock (items) items.RemoveAll(i => match(i.Token, i.Run));
        }

        /// <summary>Runs now when on the UI thread, else queues it (like RunOnUiThread).</summary>
        internal void Run(Action action)
        {
            if (OnThread) action(); else Post(action);
        }

        /// <summary>Runs on the UI thread and waits for it; app exceptions print as CRASH.</summary>
        internal T Invoke<T>(Func<T> f)
        {
            T result = default;
            if (OnThread) { try { return f(); } catch (Exception e) { Host.Crash(e); return default; } }
            using var done = new ManualResetEventSlim();
            Post(() => { try { result = f(); } finally { done.Set(); } });
            done.Wait();
            return result;
        }
        internal void Invoke(Action a) => Invoke<object>(() => { a(); return null; });

        /// <summary>Nothing running and nothing due within horizonMs.</summary>
        internal bool IsQuiet(long horizonMs)
        {
            lock (items) return !running && !items.Any(i => i.Due <= Now + horizonMs);
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            while (true)
            {
                Item next;
                lock (items)
                {
                    next = null;
                    foreach (var i in items)
                        if (next == null || i.Due < next.Due || (i.Due == next.Due && i.Seq < next.Seq)) next = i;
                    if (next == null || next.Due > Now)
                    {
                        Monitor.Wait(items, next == null ? 1000 : (int)Math.Max(1, next.Due - Now));
                        continue;
                    }
                    items.Remove(next);
                    running = true;
                }
                try { next.Run(); }
                catch (Exception e) { Host.Crash(e); }
                finally { lock (items) { running = false; ticks++; } }
            }
        }
    }

    /// <summary>The SynchronizationContext of the UI thread: await continuations come back to it.
    /// It also counts pending async void methods started there, so the device can wait for them.</summary>
    internal sealed class UiContext : SynchronizationContext
    {
        static int outstanding;
        readonly Looper looper;
        internal UiContext(Looper looper) { this.looper = looper; }
        internal static int Outstanding => Volatile.Read(ref outstanding);
        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.OnThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            looper.Post(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw error;
        }
        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref outstanding);
        public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;
        /// <summary>
        /// With no looper on the calling thread, this falls back to the main looper, whereas
        /// Android's parameterless Handler constructor throws on a thread that never called
        /// Looper.prepare.
        /// </summary>
        public Handler() { looper = Looper.MyLooper() ?? Looper.MainLooper; }
        public Handler(Looper looper) { this.looper = looper ?? Looper.MainLooper; }
        public Looper Looper => looper;
        public bool Post(Action action) { looper.Post(action, 0, this); return true; }
        public bool Post(Java.Lang.IRunnable r) { looper.Post(r.Run, 0, this); return true; }
        public bool PostDelayed(Action action, long delayMillis) { looper.Post(action, delayMillis, this); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { looper.Post(r.Run, delayMillis, this); return true; }
        public void RemoveCallbacks(Action action) => looper.Remove((t, a) => t == this && a == action);
        /// <summary>
        /// The token is ignored here, so every callback and message of this handler is removed;
        /// Android removes everything only for a null token and otherwise just the entries whose
        /// obj equals it.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => looper.Remove((t, a) => t == this || (t is Message m && m.Target == this));
        public virtual void HandleMessage(Message msg) { }
        public bool SendEmptyMessageDelayed(int what, long delayMillis)
        {
            var msg = new Message { What = what, Target = this };
            looper.Post(() => HandleMessage(msg), delayMillis, msg);
            return true;
        }
        public void RemoveMessages(int what) => looper.Remove((t, a) => t is Message m && m.Target == this && m.What == what);
    }

    public sealed class Message : Java.Lang.Object
    {
        internal Handler Target;
        public int What { get; set; }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle b) { foreach (var p in b.Map) Map[p.Key] = p.Value; }
        T Get<T>(string key, T def) => Map.TryGetValue(key, out var v) && v is T t ? t : def;
        public bool ContainsKey(string key) => Map.ContainsKey(key);
        public ICollection<string> KeySet() => Map.Keys.ToList();
        public int Size() => Map.Count;
        public bool IsEmpty => Map.Count == 0;
        public void Remove(string key) => Map.Remove(key);
        public void Clear() => Map.Clear();
        public Java.Lang.Object Get(string key) => Map.TryGetValue(key, out var v) ? ToJava(v) : null;
        internal static Java.Lang.Object ToJava(object v) => v switch
        {
            null => null, Java.Lang.Object o => o, string s => s, int i => i, long l => l, bool b => b, double d => d, float f => f,
            _ => new Java.Lang.String(v.ToString()),
        };
        public void PutString(string key, string value) => Map[key] = value;
        public void PutInt(string key, int value) => Map[key] = value;
        public void PutLong(string key, long value) => Map[key] = value;
        public void PutBoolean(string key, bool value) => Map[key] = value;
        public void PutDouble(string key, double value) => Map[key] = value;
        public void PutFloat(string key, float value) => Map[key] = value;
        public void PutStringArray(string key, string[] value) => Map[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => Map[key] = value;
        public void PutParcelable(string key, IParcelable value) => Map[key] = value;
        public void PutAll(Bundle bundle) { foreach (var p in bundle.Map) Map[p.Key] = p.Value; }
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public long GetLong(string key) => Get(key, 0L);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key) => Get(key, 0.0);
        public double GetDouble(string key, double defaultValue) => Get(key, defaultValue);
        public float GetFloat(string key) => Get(key, 0f);
        public string[] GetStringArray(string key) => Get<string[]>(key, null);
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
        public Java.Lang.Object GetParcelable(string key) => Get<Java.Lang.Object>(key, null);
    }

    public interface IParcelable : IJavaObject { }
    public sealed class Parcel : Java.Lang.Object { }
    [Flags] public enum ParcelableWriteFlags { None = 0, ReturnValue = 1 }
    public interface IParcelableCreator : IJavaObject
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }
    public interface IBinder : IJavaObject { }
    public class Binder : Java.Lang.Object, IBinder { }

    public enum BuildVersionCodes
    {
        GingerbreadMr1 = 10, IceCreamSandwich = 14, JellyBean = 16, Kitkat = 19, KitkatWatch = 20, Lollipop = 21,
        M = 23, N = 24, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34,
    }

    public static class Build
    {
        /// <summary>
        /// These are fixed identity values, whereas a real device reports its own manufacturer,
        /// model, release and SDK level.
        /// </summary>
        public static string Manufacturer => "StandIn";
        public static string Model => "Device";
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
        }
    }

    public class Environment : Java.Lang.Object
    {
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDownloads => "Download";
        public static string MediaMounted => "mounted";
        public static string ExternalStorageState => "mounted";
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(Host.DataDir, "sdcard"));
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
    }

    public class PowerManager : Java.Lang.Object
    {
        internal PowerManager() { }
        /// <summary>An installed app is not exempt from battery optimisation until the user makes it so.</summary>
        public bool IsIgnoringBatteryOptimizations(string packageName) => false;
        /// <summary>
        /// Always true here, whereas Android reports the actual screen state.
        /// </summary>
        public bool IsScreenOn => true;
    }

    public class Vibrator : Java.Lang.Object
    {
        internal Vibrator() { }
        public bool HasVibrator => true;
        public void Vibrate(long milliseconds) => Host.Print("VIBRATE: " + milliseconds + " ms");
        /// <summary>
        /// Empty here, whereas Android stops a running vibration.
        /// </summary>
        public void Cancel() { }
    }
}

namespace Android.Database
{
    /// <summary>The app only imports this namespace.</summary>
    public abstract class DataSetObserver : Java.Lang.Object { }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Returns 0, whereas Android's Log methods return the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { Host.Debug(level + "/" + tag + ": " + msg); return 0; }
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write("I", tag, string.Format(format, args));
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Warn(string tag, string format, params object[] args) => Write("W", tag, string.Format(format, args));
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Error(string tag, string format, params object[] args) => Write("E", tag, string.Format(format, args));
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
    }

    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException() { }
        public AndroidException(string message) : base(message) { }
    }

    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException() { }
        public AndroidRuntimeException(string message) : base(message) { }
    }

    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespace_, string name);
        int GetAttributeIntValue(string namespace_, string attribute, int defaultValue);
        bool GetAttributeBooleanValue(string namespace_, string attribute, bool defaultValue);
        int GetAttributeResourceValue(string namespace_, string attribute, int defaultValue);
    }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3f;
        public float ScaledDensity { get; set; } = 3f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xxhigh;
        public float Xdpi { get; set; } = 480f;
        public float Ydpi { get; set; } = 480f;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
            _ => value,
        };
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new StringUri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));
        public abstract string Scheme { get; }
        public abstract string Host { get; }
        public abstract string Path { get; }
        public abstract string Query { get; }
        public string LastPathSegment => Path?.Split('/').LastOrDefault(s => s.Length > 0);
        public string SchemeSpecificPart => ToString().Substring(Math.Min(ToString().Length, (Scheme?.Length ?? -1) + 1));
        public string GetQueryParameter(string key)
        {
            foreach (var part in (Query ?? "").Split('&'))
            {
                var kv = part.Split(new[] { '=' }, 2);
                if (System.Uri.UnescapeDataString(kv[0]) == key) return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            }
            return null;
        }
    }

    sealed class StringUri : Uri
    {
        readonly string text; readonly System.Uri parsed;
        internal StringUri(string text) { this.text = text ?? ""; System.Uri.TryCreate(this.text, UriKind.Absolute, out parsed); }
        public override string Scheme { get { int i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; } }
        public override string Host => parsed?.IsAbsoluteUri == true && parsed.HostNameType != UriHostNameType.Unknown ? parsed.Host : null;
        public override string Path => parsed != null ? parsed.AbsolutePath : text;
        public override string Query => parsed != null && parsed.Query.Length > 1 ? parsed.Query.Substring(1) : null;
        public override string ToString() => text;
        public override bool Equals(object obj) => obj is StringUri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9, None = -1 }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }
        /// <summary>
        /// Every network reads as a connected Wi-Fi link, whereas Android reports the real link
        /// state and type.
        /// </summary>
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
        public ConnectivityType Type => ConnectivityType.Wifi;
        public string TypeName => "WIFI";
        public string SubtypeName => "";
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
        internal ConnectivityManager() { }
        /// <summary>null when the device was told `network off`, as Android gives no active network.</summary>
        public NetworkInfo ActiveNetworkInfo => Host.NetworkOn ? new NetworkInfo() : null;
        public NetworkInfo[] GetAllNetworkInfo() => Host.NetworkOn ? new[] { new NetworkInfo() } : new NetworkInfo[0];
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public long Time { get; set; }
        public float Accuracy { get; set; }
        /// <summary>
        /// Derived from the value, so an accuracy explicitly set to 0 reads as absent; Android
        /// tracks whether an accuracy was set at all.
        /// </summary>
        public bool HasAccuracy => Accuracy > 0;
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
    }

    /// <summary>The position set on the device (`gps LAT LNG`) reaches the listeners on the UI
    /// thread: at once when one registers, then whenever it changes.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        static readonly List<ILocationListener> listeners = new List<ILocationListener>();
        static LocationManager() { Host.GpsMoved += Moved; }
        internal LocationManager() { }

        /// <summary>Location is on once the device has been given a position (`gps LAT LNG`).</summary>
        public bool IsProviderEnabled(string provider) => Host.GpsLatitude.HasValue && Host.GpsLongitude.HasValue;

        /// <summary>
        /// The provider, minTime and minDistance are ignored, so each listener gets every position
        /// change, whereas Android throttles updates by time and distance.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (listeners) if (!listeners.Contains(listener)) listeners.Add(listener);
            if (Host.GpsLatitude != null) Host.Ui.Post(() => Deliver(listener));
        }
        public void RemoveUpdates(ILocationListener listener) { lock (listeners) listeners.Remove(listener); }

        static void Moved()
        {
            lock (listeners) foreach (var l in listeners) Host.Ui.Post(() => Deliver(l));
        }
        static void Deliver(ILocationListener listener)
        {
            lock (listeners) if (!listeners.Contains(listener) || Host.GpsLatitude == null) return;
            listener.OnLocationChanged(new Location(GpsProvider)
            {
                Latitude = Host.GpsLatitude.Value, Longitude = Host.GpsLongitude.Value, Accuracy = 5,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            });
        }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }
        /// <summary>
        /// Fixed values rather than the operator and SIM country of a real device.
        /// </summary>
        public string NetworkOperatorName => "StandIn";
        public string SimCountryIso => "es";
    }
}

namespace Android.Media
{
    public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }
    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }
    public enum Orientation { Normal = 1, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

    /// <summary>The device's photos carry no EXIF tags: every attribute reads as its default.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public ExifInterface(string filename) { if (!System.IO.File.Exists(filename)) throw new Java.IO.IOException(filename); }
        public int GetAttributeInt(string tag, int defaultValue) => defaultValue;
    }

    /// <summary>Plays a raw resource: the device prints it.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        readonly string name;
        MediaPlayer(string name) { this.name = name; }
        public static MediaPlayer Create(Android.Content.Context context, int resid)
        {
            context.Resources.OpenRawResource(resid).Dispose();
            return new MediaPlayer(Host.ResName("Raw", resid));
        }
        public void Start() => Host.Print("SOUND: raw/" + name);
        public void Release() { }
    }

    public class AudioManager : Java.Lang.Object
    {
        internal AudioManager() { }
        public RingerMode RingerMode { get; set; } = RingerMode.Normal;
        /// <summary>
        /// Returns fixed volumes for every stream, whereas Android returns the current and maximum
        /// levels set on the device.
        /// </summary>
        public int GetStreamVolume(Stream streamType) => 5;
        public int GetStreamMaxVolume(Stream streamType) => 7;
    }
}

namespace Android.Provider
{
    /// <summary>Only so that `using static Android.Provider.CallLog;` resolves (AgendaInfoDetail).</summary>
    public class CallLog : Java.Lang.Object { }

    public static class Settings
    {
        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionWirelessSettings = "android.settings.WIRELESS_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
    }
}

namespace Android.Views.InputMethods
{
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        public bool ShowSoftInput(View view, ShowFlags flags) { Host.Debug("keyboard: shown"); return true; }
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { Host.Debug("keyboard: hidden"); return true; }
        /// <summary>
        /// Empty here, whereas Android toggles the soft keyboard.
        /// </summary>
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }
}
