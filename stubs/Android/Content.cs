// Stand-in for Mono.Android's Android.Content (Context, Intent, BroadcastReceiver, shared
// preferences, dialog callbacks), Android.Content.PM, Android.Content.Res and Android.Preferences:
// only the members the Misarex app calls, done plainly on top of the app folder and data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity", AlarmService = "alarm", AudioService = "audio",
            ConnectivityService = "connectivity", InputMethodService = "input_method", KeyguardService = "keyguard",
            LayoutInflaterService = "layout_inflater", LocationService = "location", NotificationService = "notification",
            PowerService = "power", TelephonyService = "phone", VibratorService = "vibrator", WindowService = "window";

        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) { }

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public virtual Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;
        public virtual Android.Content.Res.Resources.Theme Theme { get; } = new Android.Content.Res.Resources.Theme();
        public virtual string PackageName => Host.PackageName;
        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;
        public virtual Context ApplicationContext => Host.App;
        public virtual Android.OS.Looper MainLooper => Android.OS.Looper.MainLooper;
        /// <summary>
        /// Unlike Android, where this folder is a files subfolder of the app's data folder, here it
        /// is the data folder itself.
        /// </summary>
        public virtual Java.IO.File FilesDir => Dir(Host.DataDir);
        public virtual Java.IO.File CacheDir => Dir(Path.Combine(Host.DataDir, "cache"));
        public virtual Java.IO.File GetExternalFilesDir(string type) =>
            Dir(Path.Combine(Host.DataDir, "sdcard", "Android", "data", Host.PackageName, "files", type ?? ""));
        static Java.IO.File Dir(string path) { Directory.CreateDirectory(path); return new Java.IO.File(path); }

        public virtual Java.Lang.Object GetSystemService(string name) => SystemServices.Get(name, this);
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        /// <summary>
        /// The mode is ignored, so every mode gives the same preferences. Android, by contrast,
        /// throws a SecurityException for WorldReadable or WorldWriteable on newer versions.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Android.Preferences.SharedPreferences.Get(name);

        /// <summary>As on Android 9+, a context that is not an activity needs FLAG_ACTIVITY_NEW_TASK.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if ((intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag. Is this really what you want?");
            Android.App.Tasks.Start(null, intent, -1);
        }
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void SendBroadcast(Intent intent) => Android.App.Tasks.SendBroadcast(intent);
        /// <summary>
        /// Always returns null, because no sticky broadcasts are kept. Android returns the last
        /// sticky intent that matches the filter, if there is one.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Android.App.Tasks.Registered) Android.App.Tasks.Registered.Add((receiver, filter, this));
            return null;
        }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            // A receiver that was never registered is silently ignored here. Android throws
            // IllegalArgumentException ("Receiver not registered") instead.
            lock (Android.App.Tasks.Registered) Android.App.Tasks.Registered.RemoveAll(r => r.Receiver == receiver);
        }
    }

    /// <summary>The system services an app asks for by name.</summary>
    internal static class SystemServices
    {
        static readonly Dictionary<string, Java.Lang.Object> cache = new Dictionary<string, Java.Lang.Object>();
        internal static Java.Lang.Object Get(string name, Context context)
        {
            if (name == Context.LayoutInflaterService) return Android.Views.LayoutInflater.From(context);
            lock (cache)
            {
                if (cache.TryGetValue(name, out var s)) return s;
                Java.Lang.Object made = name switch
                {
                    Context.ConnectivityService => new Android.Net.ConnectivityManager(),
                    Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                    Context.VibratorService => new Android.OS.Vibrator(),
                    Context.AudioService => new Android.Media.AudioManager(),
                    Context.TelephonyService => new Android.Telephony.TelephonyManager(),
                    Context.PowerService => new Android.OS.PowerManager(),
                    Context.LocationService => new Android.Locations.LocationManager(),
                    Context.KeyguardService => new Android.App.KeyguardManager(),
                    _ => null,
                };
                // A name missing from the switch above gives null, including services Android does
                // provide, such as alarm or notification. On Android, only an unknown name gives
                // null.
                if (made == null) Host.Print("NOTE: the stand-in has no system service \"" + name + "\"");
                else cache[name] = made;
                return made;
            }
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) { }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, GrantWriteUriPermission = 0x2, ClearTask = 0x8000, NoAnimation = 0x10000,
        ReorderToFront = 0x20000, ExcludeFromRecents = 0x800000, ClearTop = 0x4000000, NewTask = 0x10000000,
        SingleTop = 0x20000000, NoHistory = 0x40000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW",
            ActionDial = "android.intent.action.DIAL", ActionCall = "android.intent.action.CALL",
            ActionSend = "android.intent.action.SEND", ActionSendto = "android.intent.action.SENDTO",
            ActionEdit = "android.intent.action.EDIT", ActionInsert = "android.intent.action.INSERT",
            ActionPick = "android.intent.action.PICK", ActionGetContent = "android.intent.action.GET_CONTENT",
            ActionChooser = "android.intent.action.CHOOSER", ActionBootCompleted = "android.intent.action.BOOT_COMPLETED",
            ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE",
            ExtraText = "android.intent.extra.TEXT", ExtraSubject = "android.intent.extra.SUBJECT",
            ExtraEmail = "android.intent.extra.EMAIL", ExtraStream = "android.intent.extra.STREAM",
            ExtraTitle = "android.intent.extra.TITLE", ExtraIntent = "android.intent.extra.INTENT",
            CategoryDefault = "android.intent.category.DEFAULT", CategoryLauncher = "android.intent.category.LAUNCHER",
            CategoryBrowsable = "android.intent.category.BROWSABLE", CategoryOpenable = "android.intent.category.OPENABLE";

        internal Type Component;
        readonly Android.OS.Bundle extras = new Android.OS.Bundle();
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// packageContext is ignored. Android takes the component's package name from it.
        /// </summary>
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(Intent o)
        {
            Component = o.Component; Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Package = o.Package;
            extras.PutAll(o.extras); categories.AddRange(o.categories);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Type { get; set; }
        public string Package { get; set; }
        public ActivityFlags Flags { get; set; }
        public ICollection<string> Categories => categories;
        public Android.OS.Bundle Extras => extras.IsEmpty ? null : extras;
        internal Android.OS.Bundle AllExtras => extras;

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = type; return this; }
        /// <summary>An activity of another app, by its package and class name.</summary>
        public Intent SetClassName(string packageName, string className) { ClassName = packageName + "/" + className; return this; }
        internal string ClassName;

        public Intent PutExtra(string name, string value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, long value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, double value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, float value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, Android.OS.Bundle value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { extras.Map[name] = value; return this; }
        public Intent PutExtras(Android.OS.Bundle extras) { this.extras.PutAll(extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { extras.Map[name] = value; return this; }

        public bool HasExtra(string name) => extras.ContainsKey(name);
        public string GetStringExtra(string name) => extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => extras.GetDouble(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => extras.GetStringArray(name);
        public IList<string> GetStringArrayListExtra(string name) => extras.GetStringArrayList(name);
        public Java.Lang.Object GetParcelableExtra(string name) => extras.Get(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var i = new Intent(ActionChooser);
            i.extras.Map[ExtraIntent] = target;
            i.extras.Map[ExtraTitle] = title;
            return i;
        }

        /// <summary>How the device prints an intent: action, data, type, package, extras.</summary>
        internal string Describe()
        {
            var parts = new List<string> { Component != null ? Component.Name : Action ?? "(no action)" };
            if (Data != null) parts.Add(Data.ToString());
            if (Type != null) parts.Add("type=" + Type);
            if (Package != null) parts.Add("package=" + Package);
            if (ClassName != null) parts.Add("component=" + ClassName);
            foreach (var p in extras.Map)
                parts.Add(p.Key + "=" + (p.Value is Intent inner ? "[" + inner.Describe() + "]"
                    : p.Value is System.Collections.IEnumerable e && !(p.Value is string) ? string.Join(",", e.Cast<object>()) : p.Value));
            return string.Join(" ", parts);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { actions.Add(action); }
        public void AddAction(string action) => actions.Add(action);
        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
        public int Which { get; }
        public bool IsChecked { get; }
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5,
        SensorLandscape = 6, SensorPortrait = 7, ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10,
        UserLandscape = 11, UserPortrait = 12, FullUser = 13, Locked = 14,
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3, SingleInstancePerTask = 4 }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1, Receivers = 2, Services = 4, Providers = 8, Instrumentation = 16, Signatures = 64,
        MetaData = 128, Permissions = 4096,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new AppPackageManager();
        sealed class AppPackageManager : PackageManager { }
        public const string FeatureCamera = "android.hardware.camera", FeatureCameraAny = "android.hardware.camera.any";

        /// <summary>The stand-in device has a camera.</summary>
        public bool HasSystemFeature(string name) => name == FeatureCamera || name == FeatureCameraAny;

        /// <summary>Only the app itself is installed on the stand-in device.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Host.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = Host.PackageName, VersionCode = Host.VersionCode, LongVersionCode = Host.VersionCode, VersionName = Host.VersionName };
        }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    using Android.Graphics;

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        readonly Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
        Resources() { }

        public Android.Util.DisplayMetrics DisplayMetrics => metrics;

        public string GetString(int id) => Host.GetString(id);
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Host.JavaFormat(Host.GetString(id), formatArgs);
        public string GetText(int id) => Host.GetString(id);

        public string[] GetStringArray(int id)
        {
            Host.LoadValues();
            var name = Host.ResName("Array", id);
            if (name == null || !Host.Arrays.TryGetValue(name, out var items))
                throw new NotFoundException("String array resource ID #0x" + id.ToString("x"));
            return items.Select(Host.ResolveText).ToArray();
        }

        public int[] GetIntArray(int id) => GetStringArray(id).Select(int.Parse).ToArray();

        public Color GetColor(int id)
        {
            Host.LoadValues();
            var name = Host.ResName("Color", id);
            if (name == null || !Host.Colors.TryGetValue(name, out var value))
                throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
            for (int depth = 0; value.StartsWith("@color/") && depth < 10; depth++)
                value = Host.Colors.TryGetValue(value.Substring(7), out var v) ? v : "#000000";
            return Color.ParseColor(value.StartsWith("@android:color/") ? value.Substring(15) : value);
        }
        /// <summary>
        /// The theme is ignored, so theme attributes are never resolved as they are on Android.
        /// </summary>
        public Color GetColor(int id, Theme theme) => GetColor(id);

        public int GetInteger(int id) => int.Parse(Other("integer", id));
        public bool GetBoolean(int id) => Other("bool", id) == "true";
        string Other(string kind, int id)
        {
            Host.LoadValues();
            var name = Host.ResName(Host.KindOf(kind), id);
            if (name == null || !Host.OtherValues.TryGetValue(kind + "/" + name, out var v))
                throw new NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
            return v;
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Android.Graphics.Drawables.Drawable.FromResource(id);
        /// <summary>
        /// The theme is ignored, unlike on Android, where it styles the loaded drawable.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public System.IO.Stream OpenRawResource(int id)
        {
            var path = Host.ResFile("raw", Host.ResName("Raw", id));
            if (path == null) throw new NotFoundException("Raw resource ID #0x" + id.ToString("x"));
            return File.OpenRead(path);
        }

        /// <summary>GetIdentifier("name", "drawable", pkg), also "drawable/name" and "pkg:drawable/name".</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // defPackage, and any package written before a colon, are dropped. Every name is
            // therefore looked up among the app's own resources, whereas Android would look in
            // that package, for example android:color/black among the system resources.
            if (name == null) return 0;
            int colon = name.IndexOf(':');
            if (colon >= 0) name = name.Substring(colon + 1);
            int slash = name.IndexOf('/');
            if (slash >= 0) { defType = name.Substring(0, slash); name = name.Substring(slash + 1); }
            return defType == null ? 0 : Host.ResId(Host.KindOf(defType), name);
        }

        public string GetResourceEntryName(int resid)
        {
            var kind = Host.AnyKindOf(resid);
            return kind == null ? throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x")) : Host.ResName(kind, resid);
        }

        public class Theme : Java.Lang.Object { }

        public class NotFoundException : Android.Util.AndroidException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }
    }

    public enum Access { Unknown = 0, Random = 1, Streaming = 2, Buffer = 3 }

    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        AssetManager() { }
        static string Root => System.IO.Path.Combine(Host.AppDir, "Assets");

        public System.IO.Stream Open(string fileName) => Open(fileName, Access.Streaming);
        public System.IO.Stream Open(string fileName, Access accessMode)
        {
            var path = System.IO.Path.Combine(Root, fileName ?? "");
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
        public string[] List(string path)
        {
            var dir = System.IO.Path.Combine(Root, path ?? "");
            return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception { public IOException() { } public IOException(string message) : base(message) { } }
    public class FileNotFoundException : IOException { public FileNotFoundException() { } public FileNotFoundException(string message) : base(message) { } }
}

namespace Android.Preferences
{
    using Android.Content;

    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.Get(Host.PackageName + "_preferences");

        /// <summary>Reads android:key/android:defaultValue of Resources/xml/&lt;name&gt;.xml into the
        /// default preferences, for keys not yet set; once, unless readAgain.</summary>
        public static void SetDefaultValues(Context context, int resId, bool readAgain)
        {
            var flag = SharedPreferences.Get("_has_set_default_values");
            if (!readAgain && flag.GetBoolean("_has_set_default_values", false)) return;
            var path = Host.ResFile("xml", Host.ResName("Xml", resId));
            if (path == null) throw new Android.Content.Res.Resources.NotFoundException("XML resource ID #0x" + resId.ToString("x"));
            var prefs = GetDefaultSharedPreferences(context);
            var edit = prefs.Edit();
            foreach (var e in XDocument.Load(path).Descendants())
            {
                string key = (string)e.Attribute(Host.AndroidNs + "key"), def = (string)e.Attribute(Host.AndroidNs + "defaultValue");
                if (key == null || def == null || prefs.Contains(key)) continue;
                var tag = e.Name.LocalName;
                // Defaults of a MultiSelectListPreference are skipped below. Android stores them
                // as a string set.
                if (tag.EndsWith("CheckBoxPreference") || tag.Contains("Switch") || tag.EndsWith("TwoStatePreference")) edit.PutBoolean(key, def == "true");
                else if (tag.EndsWith("MultiSelectListPreference")) continue;
                else edit.PutString(key, Host.ResolveText(def));
            }
            edit.Commit();
            flag.Edit().PutBoolean("_has_set_default_values", true).Commit();
        }
    }

    /// <summary>A preferences file, kept as Android does: DATADIR/shared_prefs/&lt;name&gt;.xml.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> all = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        /// <summary>
        /// Listeners are held by strong references here. Android keeps them weakly, so on Android a
        /// listener with no other reference can stop being called.
        /// </summary>
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();
        readonly string file;

        internal static SharedPreferences Get(string name)
        {
            lock (all)
            {
                if (!all.TryGetValue(name, out var p)) all[name] = p = new SharedPreferences(name);
                return p;
            }
        }

        SharedPreferences(string name)
        {
            file = System.IO.Path.Combine(Host.DataDir, "shared_prefs", name + ".xml");
            if (!File.Exists(file)) return;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                string key = (string)e.Attribute("name"), v = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": map[key] = e.Value; break;
                    case "int": map[key] = int.Parse(v, inv); break;
                    case "long": map[key] = long.Parse(v, inv); break;
                    case "float": map[key] = float.Parse(v, inv); break;
                    case "boolean": map[key] = v == "true"; break;
                    case "set": map[key] = e.Elements("string").Select(s => s.Value).ToList(); break;
                }
            }
        }

        void Save()
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            var root = new XElement("map", map.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value switch
            {
                string s => new XElement("string", new XAttribute("name", p.Key), s),
                int i => new XElement("int", new XAttribute("name", p.Key), new XAttribute("value", i.ToString(inv))),
                long l => new XElement("long", new XAttribute("name", p.Key), new XAttribute("value", l.ToString(inv))),
                float f => new XElement("float", new XAttribute("name", p.Key), new XAttribute("value", f.ToString("R", inv))),
                bool b => new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", b ? "true" : "false")),
                _ => new XElement("set", new XAttribute("name", p.Key), ((IEnumerable<string>)p.Value).Select(s => new XElement("string", s))),
            }));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            var tmp = file + ".tmp";
            using (var w = System.Xml.XmlWriter.Create(tmp, new System.Xml.XmlWriterSettings { Indent = true, Encoding = new System.Text.UTF8Encoding(false) }))
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(w);
            File.Move(tmp, file, true);
        }

        T Get<T>(string key, T def)
        {
            lock (map)
            {
                if (!map.TryGetValue(key, out var v) || v == null) return def;
                if (v is T t) return t;
                throw new Java.Lang.ClassCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name + " (preference \"" + key + "\")");
            }
        }

        public IDictionary<string, object> All { get { lock (map) return new Dictionary<string, object>(map); } }
        public bool Contains(string key) { lock (map) return map.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener l) { lock (listeners) listeners.Add(l); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener l) { lock (listeners) listeners.Remove(l); }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;
            internal Editor(SharedPreferences prefs) { this.prefs = prefs; }
            ISharedPreferencesEditor Put(string key, object value) { lock (changes) changes[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            /// <summary>
            /// The file is written at once, as Commit does. Android updates memory at once but
            /// writes the file later in the background.
            /// </summary>
            public void Apply() => Commit();
            public bool Commit()
            {
                List<string> changed;
                lock (prefs.map)
                {
                    if (clear) prefs.map.Clear();
                    lock (changes)
                    {
                        foreach (var p in changes)
                            if (p.Value == null) prefs.map.Remove(p.Key); else prefs.map[p.Key] = p.Value;
                        changed = changes.Keys.ToList();
                        changes.Clear();
                    }
                    clear = false;
                    prefs.Save();
                }
                ISharedPreferencesOnSharedPreferenceChangeListener[] ls;
                lock (prefs.listeners) ls = prefs.listeners.ToArray();
                // Listeners run on the committing thread, once for each key that was put or
                // removed, even if the value did not change. Android calls them on the main thread
                // and only for keys whose value actually changed.
                foreach (var key in changed) foreach (var l in ls) l.OnSharedPreferenceChanged(prefs, key);
                return true;
            }
        }
    }
}
