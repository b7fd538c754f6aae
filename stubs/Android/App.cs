// Stand-in for Mono.Android's Android.App: Application, Activity (with its lifecycle and the
// activity stack), Service, Dialog/AlertDialog, Result and the manifest attributes. Only the
// members the Misarex app calls, plus what the stand-in device needs to drive them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>The lock screen: the device has none showing, so a lock only records its state.</summary>
    public class KeyguardManager : Java.Lang.Object
    {
        internal KeyguardManager() { }
        public KeyguardLock NewKeyguardLock(string tag) => new KeyguardLock();

        public class KeyguardLock : Java.Lang.Object
        {
            internal bool Disabled;
            /// <summary>
            /// In this stub the lock only records the flag; on Android DisableKeyguard hides the
            /// non-secure lock screen.
            /// </summary>
            public void DisableKeyguard() => Disabled = true;
            public void ReenableKeyguard() => Disabled = false;
        }
    }

    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Application : ContextWrapper
    {
        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public static Context Context => Host.App;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Application Application => Host.App;
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public abstract IBinder OnBind(Intent intent);
        /// <summary>
        /// Empty in this stub, whereas on Android StopSelf stops the service and leads to
        /// OnDestroy.
        /// </summary>
        public void StopSelf() { }
    }

    public class Activity : ContextThemeWrapper
    {
        internal enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal State state;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool NoHistoryFlag;
        internal readonly FrameLayout Decor;
        Window window;
        Intent intent;

        public Activity()
        {
            Decor = new FrameLayout(this) { Owner = this };
        }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

        public virtual Intent Intent { get => intent; set => intent = value; }
        public Application Application => Host.App;
        public string LocalClassName => GetType().FullName;
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => state == State.Destroyed;
        public string Title { get; set; }
        public virtual Window Window => window ??= new Window(this);
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        /// <summary>
        /// Always null in this stub; Android returns the view that has focus.
        /// </summary>
        public View CurrentFocus => null;
        public Activity Parent => null;
        public FragmentManager FragmentManager => fragments ??= new FragmentManager();
        FragmentManager fragments;

        protected virtual void OnCreate(Bundle savedInstanceState) => state = State.Created;
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        public virtual void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Decor, true);
        }
        public virtual void SetContentView(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) => Decor.AddView(view, @params);
        public View FindViewById(int id) => Decor.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        /// <summary>
        /// Returns true and applies nothing in this stub, while Android applies the requested
        /// window feature.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void RunOnUiThread(Action action) => Host.Ui.Run(action);
        public override void StartActivity(Intent intent) => Tasks.Start(this, intent, -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Tasks.Start(this, intent, requestCode);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public void SetResult(Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        /// <summary>
        /// Ignored in this stub; Android plays the given animations.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public virtual void Finish()
        {
            IsFinishing = true;
            Host.Ui.Post(() => Tasks.Finish(this));
        }
        public void FinishAffinity()
        {
            IsFinishing = true;
            Host.Ui.Post(() => { foreach (var a in Tasks.Stack.ToArray()) Tasks.Finish(a); });
        }
        /// <summary>
        /// In this stub this finishes the activity; Android moves the task to the back and keeps
        /// the activity alive.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { Finish(); return true; }

        // --- lifecycle steps, run by Tasks on the UI thread; each is done once per state ---
        internal void DoCreate()
        {
            // OnCreate always gets a null bundle in this stub, while Android passes the saved
            // state when it re-creates an activity.
            OnCreate(null); state = State.Created;
            OnStart(); state = State.Started;
            DoResume();
        }
        internal void DoResume()
        {
            if (state == State.Stopped) { OnRestart(); OnStart(); state = State.Started; }
            if (state == State.Started || state == State.Paused)
            {
                OnResume(); state = State.Resumed;
                Host.Ui.Post(() => { if (state == State.Resumed && Tasks.Top == this) OnWindowFocusChanged(true); });
            }
        }
        internal void DoPause()
        {
            if (state != State.Resumed) return;
            OnWindowFocusChanged(false);
            OnPause(); state = State.Paused;
        }
        internal void DoStop()
        {
            DoPause();
            if (state == State.Paused || state == State.Started || state == State.Created) { OnStop(); state = State.Stopped; }
        }
        internal void DoDestroy()
        {
            if (state == State.Destroyed) return;
            try { DoStop(); }
            finally
            {
                IsFinishing = true;
                foreach (var d in Tasks.Dialogs.Where(d => d.Owner == this).ToArray()) Tasks.Dialogs.Remove(d);
                try { OnDestroy(); } finally { state = State.Destroyed; }
            }
        }
        internal void DoNewIntent(Intent intent) => OnNewIntent(intent);
        internal void DoActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>The activity stack, the shown dialogs and intents leaving the app. UI thread only.</summary>
    internal static class Tasks
    {
        internal static readonly List<Activity> Stack = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Registered = new List<(BroadcastReceiver, IntentFilter, Context)>();
        internal static Activity Top => Stack.Count == 0 ? null : Stack[Stack.Count - 1];
        internal static Dialog TopDialog => Dialogs.LastOrDefault(d => d.Owner == Top);

        static void Safe(Action a) { try { a(); } catch (Exception e) { Host.Crash(e); } }

        internal static void Start(Activity caller, Intent intent, int requestCode) =>
            Host.Ui.Post(() => DoStart(caller, intent, requestCode));

        static Type ActivityFor(Intent intent)
        {
            if (intent.Component != null) return intent.Component;
            if (intent.Action == null || intent.Action == Intent.ActionMain) return null;
            return Host.AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
        }

        internal static void DoStart(Activity caller, Intent intent, int requestCode)
        {
            var type = ActivityFor(intent);
            if (type == null) { External(caller, intent, requestCode); return; }
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            var mode = attr?.LaunchMode ?? LaunchMode.Multiple;
            var flags = intent.Flags;
            bool singleTop = (flags & ActivityFlags.SingleTop) != 0 || mode != LaunchMode.Multiple;
            var top = Top;
            if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
            {
                Safe(() => top?.DoPause());
                foreach (var a in Stack.ToArray().Reverse()) { Stack.Remove(a); Safe(a.DoDestroy); }
                top = null;
            }
            int idx = Stack.FindLastIndex(a => a.GetType() == type);
            if (idx >= 0 && ((flags & ActivityFlags.ClearTop) != 0 || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance))
            {
                var target = Stack[idx];
                Safe(() => top?.DoPause());
                for (int i = Stack.Count - 1; i > idx; i--) { var a = Stack[i]; Stack.RemoveAt(i); Safe(a.DoDestroy); }
                if (singleTop)
                {
                    Safe(() => target.DoNewIntent(intent));
                    Safe(target.DoResume);
                    return;
                }
                Stack.RemoveAt(idx);
                Safe(target.DoDestroy);
                top = Top;
            }
            else if (singleTop && top != null && top.GetType() == type && !top.IsFinishing)
            {
                Safe(top.DoPause);
                Safe(() => top.DoNewIntent(intent));
                Safe(top.DoResume);
                return;
            }

            Safe(() => top?.DoPause());
            Activity made = null;
            Safe(() =>
            {
                made = (Activity)Activator.CreateInstance(type, true);
                made.Intent = intent;
                made.NoHistoryFlag = (attr?.NoHistory ?? false) || (flags & ActivityFlags.NoHistory) != 0;
                if (requestCode >= 0) { made.ResultTo = caller; made.RequestCode = requestCode; }
                Stack.Add(made);
                made.DoCreate();
            });
            if (top != null && made != null && Stack.Contains(top))
            {
                Safe(top.DoStop);
                if (top.NoHistoryFlag) { Stack.Remove(top); Safe(top.DoDestroy); }
            }
            else if (made == null) Safe(() => top?.DoResume());
        }

        /// <summary>An intent for another app: the device prints it and the app carries on.</summary>
        static void External(Activity caller, Intent intent, int requestCode)
        {
            var shown = intent.Action == Intent.ActionChooser && intent.AllExtras.Map.TryGetValue(Intent.ExtraIntent, out var inner) && inner is Intent i ? i : intent;
            lock (Host.SentIntents) Host.SentIntents.Add(shown);
            Host.Print("INTENT: " + shown.Describe());
            // In this stub an intent for another app is only printed and recorded. Android would
            // hand it to a matching app, or throw ActivityNotFoundException when none matches.
            var result = Android.Provider.MediaStore.Capture(intent) ? Result.Ok : Result.Canceled;
            if (requestCode >= 0 && caller != null)
                Host.Ui.Post(() => Safe(() => caller.DoActivityResult(requestCode, result, null)));
        }

        internal static void Finish(Activity a)
        {
            int idx = Stack.IndexOf(a);
            if (idx < 0) return;
            bool wasTop = idx == Stack.Count - 1;
            Safe(a.DoPause);
            Stack.RemoveAt(idx);
            if (a.ResultTo != null && a.RequestCode >= 0 && Stack.Contains(a.ResultTo))
                Safe(() => a.ResultTo.DoActivityResult(a.RequestCode, a.ResultCode, a.ResultData));
            if (wasTop && Top != null) Safe(Top.DoResume);
            Safe(a.DoDestroy);
        }

        /// <summary>The device's Back key: closes the open dialog, else OnBackPressed.</summary>
        internal static void Back()
        {
            var d = TopDialog;
            if (d != null)
            {
                if (d.Cancelable) d.Cancel(); else Host.Print("NOTE: this dialog cannot be cancelled");
                return;
            }
            if (Top == null) { Host.Print("NOTE: no activity"); return; }
            Top.OnBackPressed();
        }

        internal static void SendBroadcast(Intent intent)
        {
            if (intent.Action == Intent.ActionMediaScannerScanFile) Host.Debug("media scanner: " + intent.Data);
            Host.Ui.Post(() => DeliverBroadcast(intent));
        }

        internal static int DeliverBroadcast(Intent intent)
        {
            int n = 0;
            foreach (var t in Host.AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null
                && (intent.Component == t || intent.Component == null && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))))
            {
                n++;
                Safe(() => ((BroadcastReceiver)Activator.CreateInstance(t, true)).OnReceive(Host.App, intent));
            }
            (BroadcastReceiver Receiver, IntentFilter Filter, Context Context)[] regs;
            lock (Registered) regs = Registered.ToArray();
            foreach (var r in regs.Where(r => r.Filter.HasAction(intent.Action)))
            {
                n++;
                Safe(() => r.Receiver.OnReceive(r.Context, intent));
            }
            return n;
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal Activity Owner;
        internal string TitleText;
        internal readonly FrameLayout Content;
        internal bool Cancelable = true;

        public Dialog(Context context)
        {
            Context = context;
            Owner = context as Activity ?? Tasks.Top;
            Content = new FrameLayout(context) { Owner = this };
        }
        public Dialog(Context context, int themeResId) : this(context) { }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        /// <summary>
        /// Null in this stub; on Android a dialog has its own window.
        /// </summary>
        public Window Window => null;
        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public virtual void Show() => Host.Ui.Run(() =>
        {
            if (IsShowing) return;
            // In this stub a dialog shown on a destroyed activity is silently dropped, while
            // Android throws a BadTokenException.
            if (Owner == null || Owner.IsDestroyed) { Host.Debug("stand-in: dialog shown on a finished activity is dropped"); return; }
            IsShowing = true;
            Tasks.Dialogs.Add(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        });
        public virtual void Dismiss() => Host.Ui.Run(() =>
        {
            if (!IsShowing) return;
            IsShowing = false;
            Tasks.Dialogs.Remove(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        });
        public virtual void Cancel() => Host.Ui.Run(() =>
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        });
        public void Hide() => Dismiss();
        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// Ignored in this stub, unlike Android, where a touch outside then cancels the dialog.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public virtual void SetTitle(string title) => TitleText = title;
        public virtual void SetTitle(int titleId) => TitleText = Host.GetString(titleId);
        public void SetContentView(int layoutResID) { Content.RemoveAllViews(); LayoutInflater.From(Context).Inflate(layoutResID, Content, true); }
        public void SetContentView(View view) { Content.RemoveAllViews(); Content.AddView(view); }
        public View FindViewById(int id) => Content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal string[] Items;
        internal bool[] CheckedItems;
        internal int CheckedItem = -2;
        internal EventHandler<DialogClickEventArgs> ItemsHandler;
        internal EventHandler<DialogMultiChoiceClickEventArgs> MultiHandler;
        internal readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }
        internal AlertDialog(Context context, bool _) : base(context) { }

        public void SetMessage(string message) => Message = message;
        ListView listView;
        /// <summary>The list of its entries.</summary>
        public ListView ListView => Items == null ? null : listView ??= new ListView(Context) { Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItem1, Items) };
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => SetButtonCore(whichButton, text, handler);
        internal void SetButtonCore(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons.RemoveAll(b => b.Which == which);
            if (text != null) Buttons.Add((which, text, handler));
            Buttons.Sort((x, y) => y.Which.CompareTo(x.Which));
        }

        /// <summary>The device's `dialog TEXT`: a button, a list entry or a multi-choice entry.</summary>
        internal bool Press(string text)
        {
            var b = Buttons.FirstOrDefault(x => x.Text == text);
            if (b.Text == null) b = Buttons.FirstOrDefault(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase));
            if (b.Text != null) { b.Handler?.Invoke(this, new DialogClickEventArgs(b.Which)); Dismiss(); return true; }
            int i = Items == null ? -1 : Array.IndexOf(Items, text);
            if (i < 0 && Items != null) i = Array.FindIndex(Items, x => string.Equals(x, text, StringComparison.OrdinalIgnoreCase));
            if (i < 0 && Items != null && int.TryParse(text, out var n) && n >= 0 && n < Items.Length) i = n;
            if (i < 0) return false;
            if (CheckedItems != null)
            {
                CheckedItems[i] = !CheckedItems[i];
                MultiHandler?.Invoke(this, new DialogMultiChoiceClickEventArgs(i, CheckedItems[i]));
            }
            else if (CheckedItem != -2) { CheckedItem = i; ItemsHandler?.Invoke(this, new DialogClickEventArgs(i)); }
            else { ItemsHandler?.Invoke(this, new DialogClickEventArgs(i)); Dismiss(); }
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message; View view;
            string[] items; bool[] checkedItems; int checkedItem = -2; bool cancelable = true;
            EventHandler<DialogClickEventArgs> itemsHandler;
            EventHandler<DialogMultiChoiceClickEventArgs> multiHandler;
            readonly List<(int, string, EventHandler<DialogClickEventArgs>)> buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context) { this.context = context; }
            /// <summary>
            /// The theme is ignored in this stub; Android styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context => context;

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetTitle(int titleId) { title = Host.GetString(titleId); return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetMessage(int messageId) { message = Host.GetString(messageId); return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((which, text, handler)); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-1, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-1, Host.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-2, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-2, Host.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-3, text, handler);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-3, Host.GetString(textId), handler);
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemsHandler = handler; return this; }
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(context.Resources.GetStringArray(itemsId), handler);
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            { this.items = items; this.checkedItem = checkedItem; itemsHandler = handler; return this; }
            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
            { this.items = items; this.checkedItems = checkedItems ?? new bool[items.Length]; multiHandler = handler; return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context, true)
                {
                    TitleText = title, Message = message, Items = items, CheckedItems = checkedItems, CheckedItem = checkedItem,
                    ItemsHandler = itemsHandler, MultiHandler = multiHandler, Cancelable = cancelable,
                };
                foreach (var (w, t, h) in buttons) d.SetButtonCore(w, t, h);
                if (view != null) d.Content.AddView(view);
                return d;
            }
            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    // ---- manifest attributes ----
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Name { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool NoHistory { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool ClearTaskOnLaunch { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool FinishOnTaskLaunch { get; set; }
        public bool HardwareAccelerated { get; set; }
        public string TaskAffinity { get; set; }
        public Type ParentActivity { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool AllowBackup { get; set; }
        public bool LargeHeap { get; set; }
        public bool UsesCleartextTraffic { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions ?? new string[0]; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public int Priority { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataMimeType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute() { }
        public UsesPermissionAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }
}
