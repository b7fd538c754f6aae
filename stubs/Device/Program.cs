// Stand-in for an Android phone running the app: the host's part only. It gives the app its
// data folder, loads the app assembly built against stubs/Android, creates the Application,
// starts the launcher activity, then reads commands (one a line) and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Device
{
    static class Program
    {
        const string Usage = "usage: Device --app PATH/App.dll --data DATADIR [--verbose]";

        static int Main(string[] args)
        {
            string app = null, data = null; bool verbose = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--app" && i + 1 < args.Length) app = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--verbose") verbose = true;
                else { Console.Error.WriteLine(Usage); return 2; }
            }
            if (app == null || data == null) { Console.Error.WriteLine(Usage); return 2; }
            app = Path.GetFullPath(app);
            data = Path.GetFullPath(data).TrimEnd('/');
            if (!File.Exists(app)) { Console.Error.WriteLine("no app at " + app); return 2; }

            // The app's data folder: Environment.SpecialFolder.Personal must be exactly it, before any app code runs.
            Directory.CreateDirectory(data);
            System.Environment.SetEnvironmentVariable("HOME", data);
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", data);
            var personal = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // A mismatch is only reported and the run goes on, so app code reading
            // SpecialFolder.Personal then gets the folder .NET reports instead of the data
            // directory, while on Android that folder is the app's own files directory.
            if (personal != data) Console.Error.WriteLine("warning: SpecialFolder.Personal is \"" + personal + "\", not " + data);

            // a Spanish phone, as the app is written for one (dates, numbers, prices), whatever the machine's locale
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
            Host.Verbose = verbose;
            Host.AppDir = Path.GetDirectoryName(app);
            Host.DataDir = data;
            Install(app);
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                Host.Print("CRASH (" + System.Threading.Thread.CurrentThread.Name + " thread, the app process dies): " + e.ExceptionObject);

            Boot();
            Screen.Show();
            Commands.Run(Console.In);
            System.Environment.Exit(0);
            return 0;
        }

        /// <summary>Loads the app assembly; its dependencies (and native libraries such as
        /// e_sqlite3) come from the app folder, as an APK carries them.</summary>
        static void Install(string app)
        {
            AssemblyDependencyResolver resolver = null;
            try { resolver = new AssemblyDependencyResolver(app); } catch (Exception e) { Host.Debug("device: " + e.Message); }
            var dir = Path.GetDirectoryName(app);
            AssemblyLoadContext.Default.Resolving += (ctx, name) =>
            {
                var path = resolver?.ResolveAssemblyToPath(name);
                if (path == null || !File.Exists(path)) path = Path.Combine(dir, name.Name + ".dll");
                return File.Exists(path) ? ctx.LoadFromAssemblyPath(path) : null;
            };
            var rid = "linux-" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += (asm, name) =>
            {
                var candidates = new List<string>();
                var resolved = resolver?.ResolveUnmanagedDllToPath(name);
                if (resolved != null) candidates.Add(resolved);
                foreach (var file in new[] { name, "lib" + name + ".so", name + ".so" })
                {
                    candidates.Add(Path.Combine(dir, "runtimes", rid, "native", file));
                    candidates.Add(Path.Combine(dir, file));
                }
                var path = candidates.FirstOrDefault(File.Exists);
                return path != null ? NativeLibrary.Load(path) : IntPtr.Zero;
            };
            Host.AppAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(app);
            Host.ReadManifest();
        }

        static void Boot()
        {
            Looper.StartMain();
            Host.Ui.Invoke(() =>
            {
                var type = Host.AppTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(Application);
                var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
                Host.App = ctor != null ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
                                        : (Application)Activator.CreateInstance(type, true);
                Host.App.OnCreate();
            });
            var launcher = Launcher();
            if (launcher == null) { Host.Print("NOTE: the app has no launcher activity ([Activity(MainLauncher = true)])"); return; }
            var intent = new Intent(Host.App, launcher) { Action = Intent.ActionMain, Flags = ActivityFlags.NewTask };
            intent.AddCategory(Intent.CategoryLauncher);
            Host.Ui.Post(() => Tasks.DoStart(null, intent, -1));
        }

        static Type Launcher()
        {
            var activities = Host.AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var main = activities.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (main != null) return main;
            // else the manifest's <activity> with a MAIN/LAUNCHER filter, named by its .NET class name
            var manifest = Host.AppFile("AndroidManifest.xml");
            if (manifest == null) return null;
            // This fallback takes the first activity element with a MAIN action and does not check
            // the LAUNCHER category, whereas Android's launcher lists only activities whose filter
            // has both MAIN and LAUNCHER.
            var name = System.Xml.Linq.XDocument.Load(manifest).Descendants("activity")
                .Where(a => a.Descendants("action").Any(x => (string)x.Attribute(Host.AndroidNs + "name") == Intent.ActionMain))
                .Select(a => (string)a.Attribute(Host.AndroidNs + "name")).FirstOrDefault();
            return name == null ? null : activities.FirstOrDefault(t => t.FullName == name || t.Name == name.TrimStart('.') || t.FullName.EndsWith(name));
        }

        internal static Type FindActivity(string name) =>
            Host.AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract)
                .FirstOrDefault(t => t.FullName == name || t.Name == name || string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}
