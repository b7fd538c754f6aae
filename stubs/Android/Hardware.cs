// Stand-in for the parts of Mono.Android that reach the phone's hardware and the system's other
// apps: Android.Manifest permission names, Android.Content.PM.Permission, Android.Provider.MediaStore
// (the camera app, which writes a blank JPEG where it is told) and Android.App.Fragment/FragmentManager
// (fragments declared in a layout). Only the members the Misarex app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Provider
{
    public sealed class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        /// <summary>The camera app: for an image capture with an output URI, a blank JPEG (a phone
        /// photo's size) at that URI; true when it took the photo.</summary>
        internal static bool Capture(Android.Content.Intent intent)
        {
            if (intent.Action != ActionImageCapture || !(intent.GetParcelableExtra(ExtraOutput) is Android.Net.Uri uri)) return false;
            string path = uri.Scheme == "file" ? uri.Path : AndroidX.Core.Content.FileProvider.PathOf(uri);
            if (path == null) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, BlankJpeg(640, 480));
            return true;
        }

        /// <summary>A mid-grey baseline JPEG of one component: every block is "DC difference 0,
        /// end of block", coded with one-code Huffman tables (2 bits a block).</summary>
        static byte[] BlankJpeg(int w, int h)
        {
            var b = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 };
            b.AddRange(Enumerable.Repeat((byte)1, 64));
            b.AddRange(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0 });
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                b.AddRange(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 });
                b.AddRange(new byte[16]);
            }
            b.AddRange(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            int bits = (w + 7) / 8 * ((h + 7) / 8) * 2;
            var data = new byte[(bits + 7) / 8];
            if (bits % 8 != 0) data[data.Length - 1] = (byte)((1 << (8 - bits % 8)) - 1);
            b.AddRange(data);
            b.AddRange(new byte[] { 0xFF, 0xD9 });
            return b.ToArray();
        }
    }
}

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
    }

    /// <summary>The fragments of an activity: those its layout declares (&lt;fragment&gt;), made
    /// when first asked for.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        readonly Dictionary<int, string> declared = new Dictionary<int, string>();
        readonly Dictionary<int, Fragment> made = new Dictionary<int, Fragment>();
        internal FragmentManager() { }

        internal void Declare(int id, string className) => declared[id] = className;
        internal IEnumerable<KeyValuePair<int, Fragment>> Made => made;

        public T FindFragmentById<T>(int id) where T : Fragment
        {
            if (made.TryGetValue(id, out var f)) return (T)f;
            if (!declared.TryGetValue(id, out var name)) return null;
            var bare = name.StartsWith("com.google.") ? name.Substring(11) : name;
            var type = typeof(Fragment).Assembly.GetTypes().Concat(Host.AppTypes())
                .FirstOrDefault(t => typeof(Fragment).IsAssignableFrom(t) && string.Equals(t.FullName, bare, StringComparison.OrdinalIgnoreCase));
            if (type == null) throw new Android.Views.InflateException("Error inflating class fragment " + name);
            made[id] = f = (Fragment)Activator.CreateInstance(type);
            return (T)f;
        }
    }
}
