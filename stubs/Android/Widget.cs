// Stand-in for Mono.Android's Android.Widget (text views, buttons, check boxes, images, layouts,
// list views and their adapters, Toast), Android.Text's TextChangedEventArgs and Html,
// Android.Text.Method's LinkMovementMethod, Android.Text.Util's MatchOptions and the platform's
// Android.Resource ids: only the members the Misarex app calls. A tapped link (an HTML anchor under
// LinkMovementMethod, or what AutoLinkMask marks) sends its ACTION_VIEW intent, as on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android
{
    /// <summary>The platform's own resources (android.R).</summary>
    public sealed class Resource
    {
        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043, SimpleListItem2 = 17367044, SimpleListItemChecked = 17367045,
                SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049, SimpleListItemSingleChoice = 17367055,
                SimpleListItemMultipleChoice = 17367056;
        }
        public sealed class Id
        {
            public const int Content = 16908290, Empty = 16908292, List = 16908298, Text1 = 16908308, Text2 = 16908309;
        }
        public sealed class String
        {
            public const int Cancel = 17039360, No = 17039369, Ok = 17039370, Yes = 17039379;
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public interface ISpanned : Java.Lang.ICharSequence { }

    public static class Html
    {
        /// <summary>The text the HTML shows (tags dropped, entities decoded) and its anchors'
        /// text and target.</summary>
        public static ISpanned FromHtml(string source)
        {
            var anchors = System.Text.RegularExpressions.Regex.Matches(source ?? "", "<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            return new Spanned(Shown(source), anchors.Select(m => new KeyValuePair<string, string>(Shown(m.Groups[2].Value), System.Net.WebUtility.HtmlDecode(m.Groups[1].Value))).ToList());
        }

        /// <summary>
        /// Unlike Android's Html.FromHtml, which turns tags such as br and p into line breaks and
        /// keeps styles as spans, this drops every tag with no break and turns non-breaking spaces
        /// into plain spaces.
        /// </summary>
        static string Shown(string html) =>
            System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html ?? "", "<[^>]*>", "")).Replace('\u00a0', ' ');

        internal sealed class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string value;
            internal readonly List<KeyValuePair<string, string>> Anchors;
            internal Spanned(string value, List<KeyValuePair<string, string>> anchors) { this.value = value; Anchors = anchors; }
            public char CharAt(int index) => value[index];
            public int Length() => value.Length;
            public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(value.Substring(start, end - start));
            public override string ToString() => value;
            public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
        }
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }
}

namespace Android.Text.Style
{
    /// <summary>The app only imports this namespace.</summary>
    public abstract class CharacterStyle : Java.Lang.Object { }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Widget
{
    using Android.Graphics;
    using Android.Graphics.Drawables;

    internal static class PlatformLayouts
    {
        internal static View Make(int resource, Context context)
        {
            // Any platform layout id in this range gives one TextView with the text1 id. A
            // two-line item therefore has no text2 here, unlike Android's own layout.
            if (resource < 17367040 || resource > 17367060) return null;
            return new TextView(context) { Id = Android.Resource.Id.Text1, IdName = "text1" };
        }
    }

    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Text
        {
            get => text;
            set
            {
                var old = text; text = value ?? ""; anchors = null;
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text, 0, old.Length, text.Length));
            }
        }
        /// <summary>
        /// The getter always gives a plain string, so the anchors of spanned text set here are not
        /// read back. Android returns the styled text that was set.
        /// </summary>
        public Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String(text); set { Text = value?.ToString(); anchors = (value as Android.Text.Html.Spanned)?.Anchors; } }
        List<KeyValuePair<string, string>> anchors;
        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public float TextSize { get; set; } = 14f;
        public GravityFlags Gravity { get; set; }
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public Android.Text.Util.MatchOptions AutoLinkMask { get; set; }
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public void SetText(string text, BufferType type) => Text = text;
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();
        public void SetText(int resid) => Text = Context.Resources.GetString(resid);
        public void Append(string text) => Text += text;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        /// <summary>
        /// The link colour is ignored here, as are single-line mode and max lines below.
        /// </summary>
        public void SetLinkTextColor(Color color) { }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        /// <summary>
        /// The unit is ignored: TextSize keeps the number as given. In Android, TextSize reads back
        /// in pixels after converting from the unit.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetSingleLine(bool singleLine) { }
        public void SetMaxLines(int maxLines) { }

        /// <summary>The target of the link whose text holds <paramref name="what"/>: an anchor, when
        /// LinkMovementMethod makes anchors respond; else a web address, an e-mail or a phone
        /// number that AutoLinkMask marks, as Linkify makes them.</summary>
        internal string LinkAt(string what)
        {
            if (MovementMethod is Android.Text.Method.LinkMovementMethod && anchors != null)
                foreach (var a in anchors) if (a.Key.Contains(what, StringComparison.OrdinalIgnoreCase)) return a.Value;
            foreach (var (mask, pattern, scheme) in autoLinks)
                if ((AutoLinkMask & mask) != 0)
                    foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(text, pattern))
                        if (m.Value.Contains(what, StringComparison.OrdinalIgnoreCase))
                            return mask == Android.Text.Util.MatchOptions.PhoneNumbers ? "tel:" + new string(m.Value.Where(c => char.IsDigit(c) || c == '+').ToArray())
                                : scheme != null && !m.Value.Contains("://") ? scheme + m.Value : m.Value;
            return null;
        }

        static readonly (Android.Text.Util.MatchOptions, string, string)[] autoLinks =
        {
            (Android.Text.Util.MatchOptions.EmailAddresses, @"[\w.+-]+@[\w-]+(\.[\w-]+)+", "mailto:"),
            (Android.Text.Util.MatchOptions.WebUrls, @"(https?://|www\.)[^\s<>""]*[^\s<>"".,;:)]", "http://"),
            (Android.Text.Util.MatchOptions.PhoneNumbers, @"\+?\d[\d .-]{4,}\d", null),
        };

        internal override void ReadAttrs(XmlAttrs a)
        {
            base.ReadAttrs(a);
            if (a.Get("text") != null) text = Host.ResolveText(a.Get("text"));
            if (a.Get("hint") != null) Hint = Host.ResolveText(a.Get("hint"));
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Does nothing here. Android moves the cursor, and throws when the index is past the end
        /// of the text.
        /// </summary>
        public void SetSelection(int index) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;
        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); base.PerformClick(); return true; }
        internal override bool HandlesClick => true;
        internal override void ReadAttrs(XmlAttrs a) { base.ReadAttrs(a); isChecked = a.Get("checked") == "true"; }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        internal string ImageUrl;        // what Picasso loaded (or is loading) into it
        internal string ImageState;      // null when loaded, else "loading" or "failed"
        internal string DrawableName;
        Drawable drawable;
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable => drawable;
        public void SetImageResource(int resId) { SetImageDrawable(resId == 0 ? null : Drawable.FromResource(resId)); }
        public void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(bm));
        /// <summary>
        /// No picture is loaded from the address: the drawable is left null and only ImageUrl
        /// records the address. Android loads and shows the image.
        /// </summary>
        public void SetImageURI(Android.Net.Uri uri) { SetImageDrawable(null); ImageUrl = uri?.ToString(); }
        public virtual void SetImageDrawable(Drawable drawable)
        {
            this.drawable = drawable;
            DrawableName = drawable?.Name;
            ImageUrl = null; ImageState = null;
        }
        /// <summary>
        /// Scale type is ignored here.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        public Android.Graphics.Matrix ImageMatrix { get; set; }
        public bool AdjustViewBounds { get; set; }
        public void SetAdjustViewBounds(bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;

        internal override void ReadAttrs(XmlAttrs a)
        {
            base.ReadAttrs(a);
            var src = a.Get("src");
            if (src != null && src.StartsWith("@")) { drawable = Drawable.FromReference(src); DrawableName = drawable?.Name; }
        }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }
            public static readonly ScaleType Center = new ScaleType(), CenterCrop = new ScaleType(), CenterInside = new ScaleType(),
                FitCenter = new ScaleType(), FitStart = new ScaleType(), FitXy = new ScaleType(), Matrix = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Progress is stored as given, with no clamping to 0..Max as Android does.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Orientation Orientation { get; set; }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
        }
    }
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Scrolling does nothing here. FullScroll always reports true, whereas Android reports
        /// whether the view actually moved.
        /// </summary>
        public void ScrollTo(int x, int y) { }
        public bool FullScroll(FocusSearchDirection direction) => true;
    }
    public enum FocusSearchDirection { Up = 33, Down = 130 }
    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    // ---- adapters ----
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }
    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        /// <summary>
        /// These notify nobody here. Android tells attached list views to rebuild their rows.
        /// </summary>
        public virtual void NotifyDataSetChanged() { }
        public virtual void NotifyDataSetInvalidated() { }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Android.OS.Bundle.ToJava(this[position]);
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal readonly List<object> Objects = new List<object>();
        readonly Context context;
        readonly int resource, fieldId;
        public ArrayAdapter(Context context, int textViewResourceId) { this.context = context; resource = textViewResourceId; }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource) { fieldId = textViewResourceId; }
        public Context Context => context;
        public override int Count => Objects.Count;
        public override Java.Lang.Object GetItem(int position) => Android.OS.Bundle.ToJava(Objects[position]);
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) { }
        public void Clear() => Objects.Clear();
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            // With no field id, a row that is not itself a TextView falls back to its text1 child.
            // Android throws instead, because it requires the resource to be a TextView.
            var text = (fieldId != 0 ? view.FindViewById(fieldId) : view as TextView ?? view.FindViewById(Android.Resource.Id.Text1)) as TextView;
            if (text != null) text.Text = Objects[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId) { AddAll(objects); }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId) { AddAll(objects); }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId) { AddAll(objects); }
        public new T GetItem(int position) => (T)Objects[position];
        public void Add(T item) => Objects.Add(item);
        /// <summary>
        /// A null collection is skipped here. Android's addAll throws on null.
        /// </summary>
        public void AddAll(ICollection<T> collection) { if (collection != null) foreach (var i in collection) Objects.Add(i); }
        public void Insert(T item, int index) => Objects.Insert(index, item);
        public void Remove(T item) => Objects.Remove(item);
        public int GetPosition(T item) => Objects.IndexOf(item);
    }

    // ---- adapter views ----
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public abstract class AdapterView : ViewGroup
    {
        internal List<View> Rows = new List<View>();
        internal readonly List<View> Headers = new List<View>();   // ListView's header views: the first rows
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal abstract IAdapter RawAdapter { get; }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public int Count => Headers.Count + (RawAdapter?.Count ?? 0);
        public int SelectedItemPosition { get; protected set; } = -1;
        public View EmptyView { get; set; }
        public Java.Lang.Object GetItemAtPosition(int position) => position < Headers.Count ? null : RawAdapter?.GetItem(position - Headers.Count);
        public long GetItemIdAtPosition(int position) => position < Headers.Count ? -1 : RawAdapter?.GetItemId(position - Headers.Count) ?? -1;

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }
        internal bool PerformItemLongClick(View view, int position)
        {
            if (ItemLongClick == null) return false;
            var e = new ItemLongClickEventArgs(true, this, view, position, GetItemIdAtPosition(position));
            ItemLongClick(this, e);
            return e.Handled;
        }
        internal void RaiseItemSelected(int position) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, position < Rows.Count ? Rows[position] : null, position, GetItemIdAtPosition(position)));

        /// <summary>Asks the adapter for every row, as the screen shows them (UI thread).</summary>
        internal List<View> MakeRows()
        {
            var rows = new List<View>();
            foreach (var header in Headers) { header.ListParent = this; rows.Add(header); }
            var adapter = RawAdapter;
            int n = adapter?.Count ?? 0;
            for (int i = 0; i < n; i++)
            {
                // Every row is built fresh, with no view to reuse, for every item at once. Android
                // recycles rows and asks only for those on screen.
                var row = adapter.GetView(i, null, this);
                if (row != null) { row.ListParent = this; if (row.ParentGroup != null) row.ParentGroup.RemoveView(row); }
                rows.Add(row);
            }
            Rows = rows;
            return rows;
        }
        internal override View Find(Func<View, bool> match)
        {
            var f = base.Find(match);
            if (f != null) return f;
            foreach (var r in Rows) { f = r?.Find(match); if (f != null) return f; }
            return null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public abstract T Adapter { get; set; }
        internal override IAdapter RawAdapter => Adapter;
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        IListAdapter adapter;
        readonly HashSet<int> checkedItems = new HashSet<int>();
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override IListAdapter Adapter { get => adapter; set { adapter = value; Rows = new List<View>(); } }
        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition => checkedItems.Count == 1 ? checkedItems.First() : -1;
        public void SetItemChecked(int position, bool value)
        {
            // Checks are recorded even when ChoiceMode is None, where Android ignores
            // SetItemChecked. CheckedItemPosition gives a position whenever exactly one item is
            // checked, in any mode.
            if (ChoiceMode == ChoiceMode.Single) checkedItems.Clear();
            if (value) checkedItems.Add(position); else checkedItems.Remove(position);
        }
        public bool IsItemChecked(int position) => checkedItems.Contains(position);
        public void SetSelection(int position) => SelectedItemPosition = position;
        public void SmoothScrollToPosition(int position) { }
        /// <summary>
        /// Always 0 here, since nothing scrolls.
        /// </summary>
        public int FirstVisiblePosition => 0;
        /// <summary>The list keeps no scroll position on the stand-in device: an empty state.</summary>
        public Android.OS.IParcelable OnSaveInstanceState() => new SavedState();
        public void OnRestoreInstanceState(Android.OS.IParcelable state) { }
        sealed class SavedState : Java.Lang.Object, Android.OS.IParcelable { }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int DividerHeight { get; set; }
        public int HeaderViewsCount => Headers.Count;
        /// <summary>
        /// The data and isSelectable arguments are ignored.
        /// </summary>
        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable) { Headers.Add(v); Rows = new List<View>(); }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int NumColumns { get; set; } = 1;
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Setting an adapter moves the selection to 0 without raising ItemSelected. On a phone,
        /// the Spinner reports that first selection once it lays out.
        /// </summary>
        public override ISpinnerAdapter Adapter { get => adapter; set { adapter = value; Rows = new List<View>(); if (Count > 0) SelectedItemPosition = 0; } }
        /// <summary>
        /// ItemSelected is raised on every call, even for the position already selected. Android
        /// raises it only when the selection changes.
        /// </summary>
        public virtual void SetSelection(int position) { SelectedItemPosition = position; RaiseItemSelected(position); }
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? GetItemAtPosition(SelectedItemPosition) : null;
    }

    public class Gallery : AbsSpinner
    {
        public Gallery(Context context) : base(context) { }
        public Gallery(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    // ---- Toast ----
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        internal string TextValue;
        public Toast(Context context) { }
        public ToastLength Duration { get; set; }
        public View View { get; set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { TextValue = text, Duration = duration };
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.Resources.GetString(resId), duration);
        public void SetText(string s) => TextValue = s;
        public void SetText(int resId) => TextValue = Host.GetString(resId);
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        /// <summary>
        /// Prints the text once instead of showing it for a time: Duration, gravity and Cancel have
        /// no effect here.
        /// </summary>
        public virtual void Show() => Host.Print("TOAST: " + (TextValue ?? (View as TextView)?.Text));
        public virtual void Cancel() { }
    }
}
