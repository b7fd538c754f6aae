// Stand-in for Mono.Android's Android.Views (View, ViewGroup, LayoutInflater, Window) and
// Android.Views.Animations: only the members the Misarex app calls. LayoutInflater builds the
// view tree from the app's Resources/layout/<name>.xml, as the real one does from compiled XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80, Fullscreen = 0x400, ShowWhenLocked = 0x80000, TurnScreenOn = 0x200000, DismissKeyguard = 0x400000,
    }
    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }
    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }
    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, CenterVertical = 16, Center = 17 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }
    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 16777216, OutsideOverlay = 33554432, OutsideInset = 50331648 }

    public interface IViewParent : IJavaObject { }

    /// <summary>A touch: the device makes one at a view's centre for a long tap.</summary>
    public class MotionEvent : Java.Lang.Object
    {
        readonly float x, y;
        internal readonly bool LongPress;
        internal MotionEvent(float x, float y, bool longPress) { this.x = x; this.y = y; LongPress = longPress; }
        public float GetX() => x;
        public float GetY() => y;
    }

    /// <summary>Turns the device's touches into gestures for its listener.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener listener;
        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }
        /// <summary>
        /// Every event goes to OnDown and, when it is a long tap, straight on to OnLongPress;
        /// Android's detector follows each down, move and up sequence, fires OnLongPress only after
        /// the long-press timeout, and also reports taps, scrolls and flings.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e)
        {
            bool handled = listener.OnDown(e);
            if (e.LongPress) listener.OnLongPress(e);
            return handled;
        }

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            void OnLongPress(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual void OnLongPress(MotionEvent e) { }
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Window : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        internal Window(Android.App.Activity activity) { this.activity = activity; }
        public WindowManagerFlags Flags { get; private set; }
        public View DecorView => activity.Decor;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        /// <summary>
        /// The mode is ignored here, whereas Android's Window stores it in its layout attributes
        /// and acts on it when the keyboard shows.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
        public View FindViewById(int id) => activity.FindViewById(id);
    }

    public class View : Java.Lang.Object, IViewParent
    {
        public const int NoId = -1;
        internal object Owner;          // the Activity or Dialog whose window this root view is
        internal string IdName;         // the XML id name, kept even when Resource.Id lacks it
        internal ViewGroup ParentGroup;
        internal View ListParent;       // a row's list view (rows are not children)
        readonly Context context;
        Android.OS.Binder token;

        public View(Context context) { this.context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { if (attrs is XmlAttrs x) ReadAttrs(x); }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Context Context => context;
        public virtual int Id { get; set; } = NoId;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool Selected { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public float Alpha { get; set; } = 1f;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent => (IViewParent)ParentGroup ?? ListParent;
        public View RootView { get { View v = this; while (v.ParentGroup != null || v.ListParent != null) v = (View)v.ParentGroup ?? v.ListParent; return v; } }
        public Android.OS.IBinder WindowToken => IsAttached ? token ??= new Android.OS.Binder() : null;
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        /// <summary>
        /// Both return the measured size here; on Android they come from the last layout pass
        /// (right minus left, bottom minus top) and can differ from it.
        /// </summary>
        public int Width => MeasuredWidth;
        public int Height => MeasuredHeight;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public bool ScrollbarFadingEnabled { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public Android.Views.Animations.Animation Animation { get; private set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);
        public View FindViewById(int id) => id == NoId ? null : Find(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;

        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }
        public bool CallOnClick() => PerformClick();
        public virtual bool PerformLongClick()
        {
            if (LongClick == null) return false;
            var e = new LongClickEventArgs(true);
            LongClick(this, e);
            return e.Handled;
        }
        internal virtual bool HandlesClick => Click != null;
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        internal bool LongTouch() => OnTouchEvent(new MotionEvent(MeasuredWidth / 2f, MeasuredHeight / 2f, true));
        internal bool HandlesLongClick => LongClick != null;

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = Android.Graphics.Drawables.Drawable.FromResource(resid);
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) => Background = d;
        /// <summary>
        /// Padding is dropped in this stub, while Android keeps it and applies it when measuring
        /// and drawing the view.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void SetOnClickListener(IOnClickListener l) => Click += (s, e) => l.OnClick(this);
        /// <summary>
        /// Always true here, even for a view that cannot take focus; Android returns false when the
        /// view is not focusable or not visible.
        /// </summary>
        public bool RequestFocus() => true;
        /// <summary>
        /// Neither this nor RequestLayout does anything here; on Android they schedule a redraw and
        /// a fresh layout pass.
        /// </summary>
        public void Invalidate() { }
        public void RequestLayout() { }
        public bool Post(Action action) { Android.OS.Looper.MainLooper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Android.OS.Looper.MainLooper.Post(action, delayMillis); return true; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// Only the size bits of each spec are kept, whatever its mode, so MakeMeasureSpec(200,
        /// AtMost) measures 200 as on Android, but an Unspecified spec keeps its size bits here
        /// where Android's default gives the suggested minimum size.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

        /// <summary>Animations end after their duration, on the UI queue, while the view is on screen.</summary>
        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            Android.OS.Looper.MainLooper.Run(() => animation.Begin(this));
        }
        public void ClearAnimation() { Animation?.Cancel(); Animation = null; }

        /// <summary>Part of a window that is on screen: a live activity or a shown dialog.</summary>
        internal bool IsAttached => RootView.Owner switch
        {
            Android.App.Activity a => !a.IsDestroyed,
            Android.App.Dialog d => d.IsShowing,
            _ => false,
        };

        internal virtual void ReadAttrs(XmlAttrs a)
        {
            var id = a.Get("id");
            if (id != null)
            {
                IdName = id.Substring(id.IndexOf('/') + 1);
                int value = id.StartsWith("@android:id/") ? PlatformId(IdName) : Host.ResId("Id", IdName);
                Id = value != 0 ? value : XmlAttrs.MadeId(IdName);
            }
            switch (a.Get("visibility")) { case "invisible": Visibility = ViewStates.Invisible; break; case "gone": Visibility = ViewStates.Gone; break; }
            if (a.Get("enabled") == "false") Enabled = false;
            if (a.Get("clickable") == "true") Clickable = true;
            if (a.Get("tag") != null) Tag = Host.ResolveText(a.Get("tag"));
            var bg = a.Get("background");
            // Only @ references are read: a colour literal such as #FF0000 leaves Background unset
            // here, where Android turns it into a colour drawable; padding attributes are not read
            // at all.
            if (bg != null && bg.StartsWith("@")) Background = Android.Graphics.Drawables.Drawable.FromReference(bg);
        }

        static int PlatformId(string name) => name switch
        {
            "text1" => Android.Resource.Id.Text1, "text2" => Android.Resource.Id.Text2, "list" => Android.Resource.Id.List,
            "empty" => Android.Resource.Id.Empty, "content" => Android.Resource.Id.Content, _ => 0,
        };

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public static class MeasureSpec
        {
            public const int Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000);
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static int GetMode(int measureSpec) => measureSpec & unchecked((int)0xC0000000);
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal View[] Children { get { lock (children) return children.ToArray(); } }
        public int ChildCount { get { lock (children) return children.Count; } }
        public View GetChildAt(int index) { lock (children) return index >= 0 && index < children.Count ? children[index] : null; }
        public int IndexOfChild(View child) { lock (children) return children.IndexOf(child); }
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (child.ParentGroup != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            lock (children) { if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child); }
            child.ParentGroup = this;
        }
        public virtual void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, -1); }
        public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));
        public virtual void RemoveView(View view) { lock (children) if (children.Remove(view)) view.ParentGroup = null; }
        public virtual void RemoveViewAt(int index) { var v = GetChildAt(index); if (v != null) RemoveView(v); }
        public virtual void RemoveAllViews() { foreach (var c in Children) RemoveView(c); }

        internal override View Find(Func<View, bool> match)
        {
            if (match(this)) return this;
            foreach (var c in Children) { var f = c.Find(match); if (f != null) return f; }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    /// <summary>The attributes of one layout element, by local name (android:, app: or none).</summary>
    internal sealed class XmlAttrs : Java.Lang.Object, IAttributeSet
    {
        static readonly Dictionary<string, int> madeIds = new Dictionary<string, int>();
        readonly List<XAttribute> attrs;
        internal XmlAttrs(XElement e) { attrs = e.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }
        internal string Get(string name) => (string)attrs.FirstOrDefault(a => a.Name.LocalName == name && a.Name.Namespace == Host.AndroidNs)
            ?? (string)attrs.FirstOrDefault(a => a.Name.LocalName == name);
        internal static int MadeId(string name)
        {
            lock (madeIds) { if (!madeIds.TryGetValue(name, out var v)) madeIds[name] = v = 0x7f7f0000 + madeIds.Count; return v; }
        }
        public int AttributeCount => attrs.Count;
        public string GetAttributeName(int index) => attrs[index].Name.LocalName;
        public string GetAttributeValue(int index) => attrs[index].Value;
        public string GetAttributeValue(string namespace_, string name) =>
            (string)attrs.FirstOrDefault(a => a.Name.LocalName == name && (namespace_ == null || a.Name.NamespaceName == namespace_));
        public int GetAttributeIntValue(string namespace_, string attribute, int defaultValue) =>
            int.TryParse(GetAttributeValue(namespace_, attribute), out var v) ? v : defaultValue;
        public bool GetAttributeBooleanValue(string namespace_, string attribute, bool defaultValue) =>
            bool.TryParse(GetAttributeValue(namespace_, attribute), out var v) ? v : defaultValue;
        public int GetAttributeResourceValue(string namespace_, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespace_, attribute);
            if (v == null || !v.StartsWith("@") || !v.Contains('/')) return defaultValue;
            var kind = v.Substring(1, v.IndexOf('/') - 1).TrimStart('+');
            int id = Host.ResId(Host.KindOf(kind), v.Substring(v.IndexOf('/') + 1));
            return id != 0 ? id : defaultValue;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public Context Context => context;

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Reads Resources/layout/&lt;name&gt;.xml, name being the Resource.Layout field
        /// holding the id (or one of the platform's simple layouts).</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var platform = Android.Widget.PlatformLayouts.Make(resource, context);
            XElement xml = null;
            if (platform == null)
            {
                var name = Host.ResName("Layout", resource);
                var path = Host.ResFile("layout", name);
                if (path == null)
                    throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x")
                        + (name == null ? " is not a Resource.Layout field" : ": no Resources/layout/" + name + ".xml"));
                xml = XDocument.Load(path).Root;
                if (xml.Name.LocalName == "merge")
                {
                    if (root == null || !attachToRoot) throw new Android.Views.InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                    foreach (var child in xml.Elements()) Build(child, root);
                    return root;
                }
            }
            var view = platform ?? Build(xml, null);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        View Build(XElement e, ViewGroup parent)
        {
            var tag = e.Name.LocalName;
            // The tag is skipped, whereas Android's inflater has the enclosing view take focus.
            if (tag == "requestFocus") return null;
            if (tag == "fragment")
            {
                var f = new XmlAttrs(e);
                if (context is Android.App.Activity activity && f.Get("id") is string fid)
                    activity.FragmentManager.Declare(Host.ResId("Id", fid.Substring(fid.IndexOf('/') + 1)), f.Get("name") ?? f.Get("class"));
                return null;
            }
            if (tag == "include")
            {
                var layout = (string)e.Attribute("layout");
                var inner = Inflate(Host.ResId("Layout", layout.Substring(layout.IndexOf('/') + 1)), parent, parent != null);
                var included = parent != null ? parent.GetChildAt(parent.ChildCount - 1) : inner;
                var id = new XmlAttrs(e).Get("id");
                // Only the id carries over from the include tag; Android also applies its
                // layout_width, layout_height and visibility to the included root.
                if (id != null && included != null) { included.IdName = id.Substring(id.IndexOf('/') + 1); included.Id = Host.ResId("Id", included.IdName); }
                return included;
            }
            if (tag == "view") tag = (string)e.Attribute("class") ?? "View";
            var attrs = new XmlAttrs(e);
            var view = Create(ViewTypes.Find(tag, e.HasElements), attrs);
            if (parent != null) view.LayoutParameters = LayoutParamsFor(parent, attrs);
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) Build(child, group);
            parent?.AddView(view);
            return view;
        }

        /// <summary>What the parent makes of a child's layout_width and layout_height.</summary>
        static ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XmlAttrs a)
        {
            // Sizes in dp become 3 pixels per dp whatever the display, so 40dp gives 120; px, sp
            // and other units fall back to WrapContent, and margins are not read, unlike Android's
            // density scaling and generateLayoutParams.
            static int Size(string v) => v == "match_parent" || v == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
                : v != null && v.EndsWith("dp") && int.TryParse(v.Substring(0, v.Length - 2), out var dp) ? dp * 3 : ViewGroup.LayoutParams.WrapContent;
            int w = Size(a.Get("layout_width")), h = Size(a.Get("layout_height"));
            return parent is Android.Widget.LinearLayout ? new Android.Widget.LinearLayout.LayoutParams(w, h) : new ViewGroup.MarginLayoutParams(w, h);
        }

        View Create(Type type, XmlAttrs attrs)
        {
            var withAttrs = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            try
            {
                if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { context, attrs });
                var view = (View)Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { context }, null);
                view.ReadAttrs(attrs);
                return view;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public class InflateException : Java.Lang.RuntimeException { public InflateException(string message) : base(message) { } }

    /// <summary>Finds the .NET class of a layout tag: platform names, then full names (Java's
    /// lower-case packages match the bound namespaces case-insensitively), then by simple name.</summary>
    internal static class ViewTypes
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        internal static Type Find(string tag, bool hasChildren)
        {
            lock (cache)
            {
                if (cache.TryGetValue(tag, out var t)) return t ?? (hasChildren ? typeof(Android.Widget.FrameLayout) : typeof(View));
                var views = typeof(View).Assembly.GetTypes().Concat(Host.AppTypes()).Where(x => typeof(View).IsAssignableFrom(x) && !x.IsAbstract).ToList();
                if (!tag.Contains('.'))
                    t = views.FirstOrDefault(x => x.FullName == "Android.Widget." + tag || x.FullName == "Android.Views." + tag || x.FullName == "Android.Webkit." + tag);
                else
                {
                    var name = tag.StartsWith("com.google.") ? tag.Substring(11) : tag;
                    t = views.FirstOrDefault(x => string.Equals(x.FullName, tag, StringComparison.OrdinalIgnoreCase))
                        ?? views.FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase))
                        ?? views.FirstOrDefault(x => x.Name == tag.Substring(tag.LastIndexOf('.') + 1));
                }
                // An unknown tag becomes a plain View, or a FrameLayout when it has children,
                // where Android's inflater throws an InflateException.
                if (t == null) Host.Print("NOTE: layout tag <" + tag + "> has no class in the stand-in; shown as a plain view");
                cache[tag] = t;
                return t ?? (hasChildren ? typeof(Android.Widget.FrameLayout) : typeof(View));
            }
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        int run;
        public Animation() { }
        public long Duration { get; set; } = 300;
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
        /// <summary>
        /// Cancel only makes the pending end step return early, so AnimationEnd never fires;
        /// Android's cancel raises onAnimationEnd for an animation that has started.
        /// </summary>
        public void Cancel() => run++;
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }
        public virtual bool WillChangeBounds() => true;

        /// <summary>No frames in between: the last one (interpolated time 1) is applied at the end.</summary>
        internal void Begin(View view)
        {
            // AnimationStart fires at once and nothing repeats: RepeatCount and FillAfter are
            // ignored and AnimationRepeat is never raised, unlike Android, which repeats the
            // animation and fires onAnimationRepeat each time.
            int mine = ++run;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            Android.OS.Looper.MainLooper.Post(() =>
            {
                if (mine != run || !view.IsAttached) return;
                ApplyTransformation(1f, new Transformation());
                AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            }, Duration + StartOffset);
        }

        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
        public class AnimationRepeatEventArgs : EventArgs { public AnimationRepeatEventArgs(Animation animation) { Animation = animation; } public Animation Animation { get; } }
    }

    public class Transformation : Java.Lang.Object { }

    /// <summary>
    /// Both alphas are ignored; the animation only waits out its duration and never changes how the
    /// view looks.
    /// </summary>
    public class AlphaAnimation : Animation { public AlphaAnimation(float fromAlpha, float toAlpha) { } }

    public static class AnimationUtils
    {
        /// <summary>Duration from Resources/anim/&lt;name&gt;.xml: the longest android:duration
        /// plus android:startOffset of its elements, else 300 ms.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            var path = Host.ResFile("anim", Host.ResName("Animation", id));
            if (path == null) throw new Android.Content.Res.Resources.NotFoundException("Animation resource ID #0x" + id.ToString("x"));
            long longest = -1;
            foreach (var e in XDocument.Load(path).Root.DescendantsAndSelf())
                if (long.TryParse((string)e.Attribute(Host.AndroidNs + "duration"), out var d))
                    longest = Math.Max(longest, d + (long.TryParse((string)e.Attribute(Host.AndroidNs + "startOffset"), out var o) ? o : 0));
            // Only the duration survives: the result is a base Animation, where Android builds the
            // declared kind (set, alpha, translate, scale or rotate) with its interpolator and
            // repeat settings.
            return new Animation { Duration = longest >= 0 ? longest : 300 };
        }
    }
}
