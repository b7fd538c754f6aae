// Stand-in for the Android system process behind Mono.Android: the app's package (manifest,
// resources, assets, data folder), the UI thread's message queue and the device's output.
// Internal: the stand-in types and the stand-in device (stubs/Device) use it; apps never see it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace Android.Runtime
{
    internal static class Host
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static bool Verbose;
        internal static Assembly AppAssembly;
        internal static string AppDir = AppContext.BaseDirectory, DataDir = System.IO.Path.GetTempPath();
        internal static string PackageName = "app", VersionName = "1.0";
        internal static int VersionCode = 1;
        internal static Android.App.Application App;
        internal static Android.OS.Looper Ui => Android.OS.Looper.MainLooper;
        internal static volatile bool NetworkOn = true;
        internal static double? GpsLatitude, GpsLongitude;
        internal static event Action GpsMoved;
        internal static void SetGps(double lat, double lng) { GpsLatitude = lat; GpsLongitude = lng; GpsMoved?.Invoke(); }
        internal static readonly List<Android.Content.Intent> SentIntents = new List<Android.Content.Intent>();
        static int work;

        // ---- output ----
        static readonly object outLock = new object();
        internal static void Print(string line) { lock (outLock) { Console.Out.WriteLine(line); Console.Out.Flush(); } }
        internal static void Debug(string line) { if (Verbose) lock (outLock) { Console.Error.WriteLine(line); } }
        internal static void Crash(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            Print("CRASH: " + ex.ToString().Replace("\r", ""));
        }

        // ---- background work the device waits for (image loads, pushes, services) ----
        internal static void BeginWork() => Interlocked.Increment(ref work);
        internal static void EndWork() => Interlocked.Decrement(ref work);
        internal static int PendingWork => Volatile.Read(ref work);

        /// <summary>Waits until the UI queue has been quiet for quietMs, nothing is due within a
        /// second, no async void method of the UI thread is pending and the process is not busy.</summary>
        internal static bool WaitIdle(int maxMs = 20000, int quietMs = 300)
        {
            var sw = Stopwatch.StartNew();
            var proc = Process.GetCurrentProcess();
            long since = -1, ticks = -1; TimeSpan cpu0 = TimeSpan.Zero;
            while (sw.ElapsedMilliseconds < maxMs)
            {
                long t = Ui.Ticks;
                bool quiet = Ui.IsQuiet(1000) && PendingWork == 0 && Android.OS.UiContext.Outstanding == 0 && t == ticks;
                ticks = t;
                if (!quiet) since = -1;
                else if (since < 0) { since = sw.ElapsedMilliseconds; proc.Refresh(); cpu0 = proc.TotalProcessorTime; }
                else if (sw.ElapsedMilliseconds - since >= quietMs)
                {
                    proc.Refresh();
                    double used = (proc.TotalProcessorTime - cpu0).TotalMilliseconds, spent = sw.ElapsedMilliseconds - since;
                    if (used < spent * 0.3) return true;
                    since = sw.ElapsedMilliseconds; cpu0 = proc.TotalProcessorTime;
                }
                Thread.Sleep(15);
            }
            Debug("device: the app is still busy after " + maxMs + " ms");
            return false;
        }

        // ---- package ----
        internal static void ReadManifest()
        {
            var path = AppFile("AndroidManifest.xml") ?? AppFile(System.IO.Path.Combine("Properties", "AndroidManifest.xml"));
            if (path == null) { PackageName = AppAssembly?.GetName().Name?.ToLowerInvariant() ?? "app"; return; }
            var root = XDocument.Load(path).Root;
            PackageName = (string)root.Attribute("package") ?? PackageName;
            VersionName = (string)root.Attribute(AndroidNs + "versionName") ?? VersionName;
            if (int.TryParse((string)root.Attribute(AndroidNs + "versionCode"), out var vc)) VersionCode = vc;
        }

        internal static IEnumerable<Type> AppTypes()
        {
            if (AppAssembly == null) return Type.EmptyTypes;
            try { return AppAssembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>A file of the app folder (next to the app dll); case-insensitive fallback.</summary>
        internal static string AppFile(string relative)
        {
            var path = System.IO.Path.Combine(AppDir, relative);
            if (File.Exists(path)) return path;
            var dir = System.IO.Path.GetDirectoryName(path);
            if (!Directory.Exists(dir)) return null;
            var name = System.IO.Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(System.IO.Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Resources/&lt;folder&gt;/&lt;name&gt;.* (any extension).</summary>
        internal static string ResFile(string folder, string name)
        {
            var dir = System.IO.Path.Combine(AppDir, "Resources", folder);
            if (name == null || !Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == name)
                ?? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        // ---- the app's Resource class (ids) ----
        static Dictionary<string, Dictionary<string, int>> idsByName;
        static Dictionary<string, Dictionary<int, string>> namesById;
        static readonly Dictionary<string, string> refKinds = new Dictionary<string, string>
        {
            ["string"] = "String", ["id"] = "Id", ["drawable"] = "Drawable", ["mipmap"] = "Mipmap", ["color"] = "Color",
            ["layout"] = "Layout", ["array"] = "Array", ["anim"] = "Animation", ["animator"] = "Animator", ["xml"] = "Xml",
            ["raw"] = "Raw", ["menu"] = "Menu", ["dimen"] = "Dimension", ["style"] = "Style", ["integer"] = "Integer",
            ["bool"] = "Boolean", ["font"] = "Font", ["plurals"] = "Plurals", ["attr"] = "Attribute",
        };
        internal static string KindOf(string xmlKind) => refKinds.TryGetValue(xmlKind, out var k) ? k : xmlKind;

        static void LoadIds()
        {
            if (idsByName != null) return;
            var byName = new Dictionary<string, Dictionary<string, int>>();
            var byId = new Dictionary<string, Dictionary<int, string>>();
            var res = AppTypes().FirstOrDefault(t => t.IsPublic && t.Name == "Resource" && !t.IsNested);
            if (res != null)
                foreach (var nested in res.GetNestedTypes())
                {
                    var n = new Dictionary<string, int>(); var v = new Dictionary<int, string>();
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        int value = (int)f.GetValue(null);
                        n[f.Name] = value;
                        if (!v.ContainsKey(value)) v[value] = f.Name;
                    }
                    byName[nested.Name] = n; byId[nested.Name] = v;
                }
            namesById = byId; idsByName = byName;
        }

        internal static int ResId(string kind, string name)
        {
            LoadIds();
            return idsByName.TryGetValue(kind, out var d) && d.TryGetValue(name, out var v) ? v : 0;
        }
        internal static string ResName(string kind, int id)
        {
            LoadIds();
            return namesById.TryGetValue(kind, out var d) && d.TryGetValue(id, out var n) ? n : null;
        }
        internal static string AnyKindOf(int id)
        {
            LoadIds();
            return namesById.FirstOrDefault(p => p.Value.ContainsKey(id)).Key;
        }

        // ---- Resources/values ----
        internal static readonly Dictionary<string, string> Strings = new Dictionary<string, string>();
        internal static readonly Dictionary<string, string[]> Arrays = new Dictionary<string, string[]>();
        internal static readonly Dictionary<string, string> Colors = new Dictionary<string, string>();
        internal static readonly Dictionary<string, string> OtherValues = new Dictionary<string, string>();
        static bool valuesLoaded;

        internal static void LoadValues()
        {
            lock (Strings)
            {
                if (valuesLoaded) return;
                valuesLoaded = true;
                var dir = System.IO.Path.Combine(AppDir, "Resources", "values");
                if (!Directory.Exists(dir)) return;
                foreach (var file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string)e.Attribute("name");
                        if (name == null) continue;
                        switch (e.Name.LocalName)
                        {
                            case "string": Strings[name] = AndroidText(e.Value); break;
                            case "string-array": case "array": case "integer-array":
                                Arrays[name] = e.Elements("item").Select(i => AndroidText(i.Value)).ToArray(); break;
                            case "color": Colors[name] = e.Value.Trim(); break;
                            case "item": OtherValues[(string)e.Attribute("type") + "/" + name] = e.Value.Trim(); break;
                            default: OtherValues[e.Name.LocalName + "/" + name] = e.Value.Trim(); break;
                        }
                    }
            }
        }

        /// <summary>Android's handling of resource text: whitespace collapses outside double
        /// quotes, quotes are dropped, backslash escapes apply.</summary>
        internal static string AndroidText(string raw)
        {
            var sb = new StringBuilder(); bool quoted = false, space = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    char n = raw[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n); space = false; continue;
                }
                if (c == '"') { quoted = !quoted; continue; }
                if (!quoted && char.IsWhiteSpace(c)) { if (!space) sb.Append(' '); space = true; continue; }
                sb.Append(c); space = false;
            }
            return sb.ToString().Trim(' ');
        }

        /// <summary>"@string/x", "@android:string/ok" or a literal, as a layout attribute gives it.</summary>
        internal static string ResolveText(string value)
        {
            if (value == null) return null;
            if (value.StartsWith("@android:string/")) return PlatformString(value.Substring(16));
            if (value.StartsWith("@string/"))
            {
                LoadValues();
                return Strings.TryGetValue(value.Substring(8), out var s) ? s : value;
            }
            return value.StartsWith("@") ? value : AndroidText(value);
        }

        internal static string PlatformString(string name) => name switch
        {
            "ok" => "OK", "cancel" => "Cancel", "yes" => "Yes", "no" => "No", _ => name,
        };

        internal static string GetString(int id)
        {
            LoadValues();
            switch (id)
            {
                case Android.Resource.String.Ok: return "OK";
                case Android.Resource.String.Cancel: return "Cancel";
                case Android.Resource.String.Yes: return "Yes";
                case Android.Resource.String.No: return "No";
            }
            var name = ResName("String", id);
            if (name == null || !Strings.TryGetValue(name, out var s))
                throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return s;
        }

        /// <summary>java.lang.String.format for the common cases (%s, %d, %1$s, %.2f, %%, %n).</summary>
        internal static string JavaFormat(string format, object[] args)
        {
            int next = 0;
            return Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([sSdfxXc%n])", m =>
            {
                char conv = m.Groups[5].Value[0];
                if (conv == '%') return "%";
                if (conv == 'n') return "\n";
                // A missing argument becomes null here, so %s prints null and %d or %f prints
                // zero, whereas Java's String.format throws MissingFormatArgumentException.
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                object arg = args != null && index < args.Length ? args[index] : null;
                object value = arg switch
                {
                    Java.Lang.Integer i => i.Value, Java.Lang.Long l => l.Value, Java.Lang.Double d => d.Value,
                    Java.Lang.Float f => f.Value, Java.Lang.Boolean b => b.Value, _ => arg,
                };
                var inv = System.Globalization.CultureInfo.InvariantCulture;
                // %x and %X widen to long, so an int -1 gives sixteen f digits where Java prints
                // ffffffff. The ',', '+', ' ', '(' and '#' flags are matched but ignored, and
                // numbers use the invariant culture rather than Java's default locale.
                string text = conv switch
                {
                    'd' => Convert.ToInt64(value, inv).ToString(inv),
                    'f' => Convert.ToDouble(value, inv).ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), inv),
                    'x' => Convert.ToInt64(value, inv).ToString("x"),
                    'X' => Convert.ToInt64(value, inv).ToString("X"),
                    'S' => (value?.ToString() ?? "null").ToUpperInvariant(),
                    _ => value?.ToString() ?? "null",
                };
                if (m.Groups[3].Success)
                {
                    int width = int.Parse(m.Groups[3].Value);
                    text = m.Groups[2].Value.Contains('-') ? text.PadRight(width) : text.PadLeft(width, m.Groups[2].Value.Contains('0') ? '0' : ' ');
                }
                return text;
            });
        }
    }
}
