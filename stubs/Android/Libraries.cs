// Stand-in for the Android libraries the Misarex app binds: AndroidX SwipeRefreshLayout,
// Xamarin.Firebase (Iid, Messaging), Square.Picasso, AndHUD (AndroidHUD) and the resource-id
// classes of AndHUD and ModernHttpClient that the app's Resource.Designer.cs assigns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        /// <summary>
        /// Both color setters ignore their arguments, unlike AndroidX, where they set the colors of
        /// the refresh spinner.
        /// </summary>
        public void SetColorSchemeResources(params int[] colorResIds) { }
        public void SetColorSchemeColors(params int[] colors) { }
        /// <summary>The device's pull-to-refresh gesture.</summary>
        internal bool Pull() { Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); return Refresh != null; }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        static readonly FirebaseInstanceId instance = new FirebaseInstanceId();
        FirebaseInstanceId() { }
        public static FirebaseInstanceId Instance => instance;
        /// <summary>
        /// This generates and stores a token on the first read, whereas the deprecated
        /// FirebaseInstanceId.Token returns null until a token exists.
        /// </summary>
        public string Token => FirebaseHost.Token;
        public string Id => FirebaseHost.Token.Split(':')[0];
    }

    public class FirebaseInstanceIdService : Service
    {
        public FirebaseInstanceIdService() { }
        protected FirebaseInstanceIdService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnTokenRefresh() { }
        public override IBinder OnBind(Intent intent) => null;
    }

    /// <summary>The device's side of Firebase: the token kept in the data folder, and the
    /// app's services it wakes for a new token or a push.</summary>
    internal static class FirebaseHost
    {
        static string token;
        static string TokenFile => System.IO.Path.Combine(Host.DataDir, "firebase_token");

        internal static string Token
        {
            get
            {
                lock (TokenFile)
                {
                    if (token == null && File.Exists(TokenFile)) token = File.ReadAllText(TokenFile).Trim();
                    return token ??= NewToken();
                }
            }
        }

        internal static string NewToken()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";
            string R(int n) => new string(Enumerable.Range(0, n).Select(_ => chars[Random.Shared.Next(chars.Length)]).ToArray());
            token = R(22) + ":APA91b" + R(134);
            Directory.CreateDirectory(Host.DataDir);
            File.WriteAllText(TokenFile, token);
            return token;
        }

        static Type AppService(Type baseType, Func<Type, bool> extra = null) => Host.AppTypes().FirstOrDefault(t =>
            baseType.IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ServiceAttribute>() != null && (extra == null || extra(t)));

        static void RunService(Type t, Action<Service> work)
        {
            Host.BeginWork();
            new Thread(() =>
            {
                try
                {
                    var s = (Service)Activator.CreateInstance(t, true);
                    s.OnCreate();
                    work(s);
                }
                catch (Exception e) { Host.Crash(e); }
                finally { Host.EndWork(); }
            }) { IsBackground = true, Name = t.Name }.Start();
        }

        /// <summary>The device's `token`: a new token, then the app's token services hear of it.</summary>
        internal static void Refresh()
        {
            var t = NewToken();
            Host.Print("TOKEN: " + t);
            var iid = AppService(typeof(FirebaseInstanceIdService), x => x.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.INSTANCE_ID_EVENT")));
            if (iid != null) RunService(iid, s => ((FirebaseInstanceIdService)s).OnTokenRefresh());
            var msg = AppService(typeof(Firebase.Messaging.FirebaseMessagingService),
                x => x.GetMethod("OnNewToken", new[] { typeof(string) })?.DeclaringType != typeof(Firebase.Messaging.FirebaseMessagingService));
            if (msg != null) RunService(msg, s => ((Firebase.Messaging.FirebaseMessagingService)s).OnNewToken(t));
            if (iid == null && msg == null) Host.Print("NOTE: the app has no token service");
        }

        /// <summary>The device's `push KEY=VALUE ...`: a data message to the app's messaging service.</summary>
        internal static void Push(IDictionary<string, string> data)
        {
            var t = AppService(typeof(Firebase.Messaging.FirebaseMessagingService));
            if (t == null) { Host.Print("NOTE: the app has no FirebaseMessagingService; the push is lost"); return; }
            RunService(t, s => ((Firebase.Messaging.FirebaseMessagingService)s).OnMessageReceived(new Firebase.Messaging.RemoteMessage(data)));
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public FirebaseMessagingService() { }
        protected FirebaseMessagingService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
        public virtual void OnDeletedMessages() { }
        public override IBinder OnBind(Intent intent) => null;
    }

    public sealed class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data) { Data = new Dictionary<string, string>(data); MessageId = Guid.NewGuid().ToString("N"); }
        public IDictionary<string, string> Data { get; }
        /// <summary>
        /// From is a fixed string, SentTime is the moment of reading and GetNotification always
        /// gives null, so only data messages reach the app; on Firebase these carry the real
        /// sender, the send time and any notification payload.
        /// </summary>
        public string From => "stand-in-sender";
        public string MessageId { get; }
        public long SentTime => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public Notification GetNotification() => null;

        public class Notification : Java.Lang.Object
        {
            public string Title { get; set; }
            public string Body { get; set; }
        }
    }
}

namespace Square.Picasso
{
    public interface ICallback : IJavaObject
    {
        void OnError();
        void OnSuccess();
    }

    public interface ITransformation : IJavaObject
    {
        string Key { get; }
        Bitmap Transform(Bitmap source);
    }

    public interface ITarget : IJavaObject
    {
        void OnBitmapFailed(Drawable errorDrawable);
        void OnBitmapLoaded(Bitmap bitmap, Picasso.LoadedFrom from);
        void OnPrepareLoad(Drawable placeHolderDrawable);
    }

    public class Picasso : Java.Lang.Object
    {
        static readonly Picasso instance = new Picasso();
        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        Picasso() { }
        public static Picasso With(Context context) => instance;
        public RequestCreator Load(string path)
        {
            if (path != null && path.Trim().Length == 0) throw new Java.Lang.IllegalArgumentException("Path must not be empty.");
            return new RequestCreator(path, 0);
        }
        public RequestCreator Load(Android.Net.Uri uri) => new RequestCreator(uri?.ToString(), 0);
        public RequestCreator Load(Java.IO.File file) => new RequestCreator(file == null ? null : "file://" + file.AbsolutePath, 0);
        public RequestCreator Load(int resourceId) => new RequestCreator(null, resourceId);
        public void CancelRequest(ImageView view) => RequestCreator.Cancel(view);

        public sealed class LoadedFrom : Java.Lang.Object
        {
            LoadedFrom() { }
            public static readonly LoadedFrom Disk = new LoadedFrom(), Memory = new LoadedFrom(), Network = new LoadedFrom();
        }
    }

    /// <summary>Fetches the URL with HttpClient on a worker, then sets the image and calls back
    /// on the UI thread; the ImageView records the URL for the device's screen print.</summary>
    public class RequestCreator : Java.Lang.Object
    {
        static readonly System.Collections.Concurrent.ConcurrentDictionary<string, byte[]> memory = new System.Collections.Concurrent.ConcurrentDictionary<string, byte[]>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ImageView, object> current = new System.Runtime.CompilerServices.ConditionalWeakTable<ImageView, object>();
        readonly string url; readonly int resourceId;
        int placeholder, error, width, height;
        readonly List<ITransformation> transforms = new List<ITransformation>();
        internal RequestCreator(string url, int resourceId) { this.url = url; this.resourceId = resourceId; }

        public RequestCreator Resize(int targetWidth, int targetHeight) { width = targetWidth; height = targetHeight; return this; }
        /// <summary>
        /// CenterCrop, CenterInside, Fit and NoFade only return this, so images are never cropped,
        /// fitted to the view or faded as Picasso does.
        /// </summary>
        public RequestCreator CenterCrop() => this;
        public RequestCreator CenterInside() => this;
        public RequestCreator Fit() => this;
        public RequestCreator NoFade() => this;
        public RequestCreator Placeholder(int placeholderResId) { placeholder = placeholderResId; return this; }
        public RequestCreator Error(int errorResId) { error = errorResId; return this; }
        public RequestCreator Transform(ITransformation transformation) { transforms.Add(transformation); return this; }

        internal static void Cancel(ImageView view) => current.AddOrUpdate(view, new object());

        public void Into(ImageView target) => Into(target, null);
        public void Into(ImageView target, ICallback callback)
        {
            var request = new object();
            current.AddOrUpdate(target, request);
            if (resourceId != 0) { target.SetImageResource(resourceId); callback?.OnSuccess(); return; }
            if (placeholder != 0) target.SetImageResource(placeholder); else target.SetImageDrawable(null);
            if (url == null) return;
            target.ImageUrl = url; target.ImageState = "loading";
            Fetch(bitmap =>
            {
                if (!current.TryGetValue(target, out var r) || r != request) return;
                if (bitmap != null) { target.SetImageBitmap(bitmap); target.ImageUrl = url; callback?.OnSuccess(); }
                else { if (error != 0) target.SetImageResource(error); target.ImageUrl = url; target.ImageState = "failed"; callback?.OnError(); }
            });
        }

        public void Into(ITarget target)
        {
            target.OnPrepareLoad(placeholder != 0 ? Drawable.FromResource(placeholder) : null);
            Fetch(bitmap =>
            {
                // This always reports LoadedFrom.Network, even for a cached URL or a local file,
                // where Picasso reports Memory or Disk.
                if (bitmap != null) target.OnBitmapLoaded(bitmap, Picasso.LoadedFrom.Network);
                else target.OnBitmapFailed(error != 0 ? Drawable.FromResource(error) : null);
            });
        }

        void Fetch(Action<Bitmap> done)
        {
            Host.BeginWork();
            Task.Run(async () =>
            {
                Bitmap bitmap = null; Exception crash = null;
                try
                {
                    byte[] bytes = url.StartsWith("file://") ? File.ReadAllBytes(url.Substring(7))
                        : memory.TryGetValue(url, out var cached) ? cached
                        : Host.NetworkOn ? await Picasso.Http.GetByteArrayAsync(url) : throw new IOException("no network");
                    if (!url.StartsWith("file://")) memory[url] = bytes;
                    bitmap = Bitmap.FromBytes(bytes);
                    if (bitmap == null) Host.Debug("picasso: not an image: " + url);
                }
                catch (Exception e) { Host.Debug("picasso: " + url + ": " + e.Message); }
                try
                {
                    if (bitmap != null && width > 0 && height > 0) bitmap = Bitmap.CreateScaledBitmap(bitmap, width, height, true);
                    foreach (var t in transforms) if (bitmap != null) bitmap = t.Transform(bitmap);
                }
                catch (Exception e) { crash = e; bitmap = null; }
                Looper.MainLooper.Post(() =>
                {
                    try
                    {
                        if (crash != null) throw new Java.Lang.RuntimeException("Transformation crashed with exception.", crash);
                        done(bitmap);
                    }
                    finally { Host.EndWork(); }
                });
            });
        }
    }
}

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear = 2, Black = 3 }

    /// <summary>The HUD shows as a dialog titled "AndHUD" on the device's screen print.</summary>
    public class AndHUD
    {
        static readonly AndHUD shared = new AndHUD();
        public static AndHUD Shared => shared;
        public Dialog CurrentDialog { get; private set; }

        /// <summary>
        /// maskType, clickCallback and centered are ignored and the HUD is a plain alert dialog, so
        /// tapping it calls nothing, unlike AndHUD, which calls clickCallback on a tap.
        /// </summary>
        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black,
            TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null) =>
            Open(context, status + (progress >= 0 ? " " + progress + "%" : ""), timeout, cancelCallback);
        public void ShowSuccess(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null,
            Action clickCallback = null, Action cancelCallback = null) => Open(context, "✓ " + status, timeout, cancelCallback);
        public void ShowError(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null,
            Action clickCallback = null, Action cancelCallback = null) => Open(context, "✗ " + status, timeout, cancelCallback);
        public void ShowToast(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null,
            bool centered = true, Action clickCallback = null, Action cancelCallback = null) => Open(context, status, timeout, cancelCallback);

        void Open(Context context, string text, TimeSpan? timeout, Action cancelCallback) => Looper.MainLooper.Run(() =>
        {
            CurrentDialog?.Dismiss();
            var d = new AlertDialog.Builder(context).SetTitle("AndHUD").SetMessage(text).SetCancelable(cancelCallback != null).Create();
            if (cancelCallback != null) d.CancelEvent += (s, e) => cancelCallback();
            CurrentDialog = d;
            d.Show();
            if (timeout != null) Looper.MainLooper.Post(() => { if (CurrentDialog == d) Dismiss(context); }, (long)timeout.Value.TotalMilliseconds);
        });

        public void Dismiss(Context context = null) => Looper.MainLooper.Run(() => { CurrentDialog?.Dismiss(); CurrentDialog = null; });
    }

    public partial class Resource
    {
        public partial class Attribute
        {
            public static int ahBarColor, ahBarLength, ahBarWidth, ahCircleColor, ahDelayMillis, ahRadius, ahRimColor,
                ahRimWidth, ahSpinSpeed, ahText, ahTextColor, ahTextSize;
        }
        public partial class Drawable { public static int ic_errorstatus, ic_successstatus, roundedbg, roundedbgdark; }
        public partial class Id { public static int loadingImage, loadingProgressBar, loadingProgressWheel, textViewStatus; }
        public partial class Layout { public static int loading, loadingimage, loadingprogress; }
        public partial class String { public static int library_name; }
        public partial class Styleable
        {
            public static int[] ProgressWheel = new int[12];
            public static int ProgressWheel_ahBarColor, ProgressWheel_ahBarLength = 1, ProgressWheel_ahBarWidth = 2,
                ProgressWheel_ahCircleColor = 3, ProgressWheel_ahDelayMillis = 4, ProgressWheel_ahRadius = 5,
                ProgressWheel_ahRimColor = 6, ProgressWheel_ahRimWidth = 7, ProgressWheel_ahSpinSpeed = 8,
                ProgressWheel_ahText = 9, ProgressWheel_ahTextColor = 10, ProgressWheel_ahTextSize = 11;
        }
    }
}

namespace ModernHttpClient
{
    /// <summary>The resource ids of ModernHttpClient's Android library, which the app's
    /// Resource.Designer.cs assigns.</summary>
    public partial class Resource
    {
        public partial class String { public static int app_name, hello; }
    }
}
