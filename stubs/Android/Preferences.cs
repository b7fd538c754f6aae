// Stand-in for Mono.Android's Android.Preferences preference hierarchy (Preference,
// DialogPreference, ListPreference, CheckBoxPreference, PreferenceCategory, PreferenceScreen) and
// PreferenceActivity: only the members the Misarex app calls. The hierarchy is read from
// Resources/xml/<name>.xml and shown as a list whose rows are tapped as on a phone; values are
// kept in the default shared preferences.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
    public class Preference : Java.Lang.Object
    {
        internal PreferenceActivity Screen;     // the activity showing it, once in its hierarchy
        internal Java.Lang.Object DefaultValue; // android:defaultValue

        public Preference(Context context) { Context = context; }
        /// <summary>
        /// The attribute set is ignored in this stub, whereas Android reads the key, title, summary
        /// and default value from it; here Inflate sets them instead.
        /// </summary>
        public Preference(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public string Key { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public bool Persistent { get; set; } = true;
        public ISharedPreferences SharedPreferences => Screen == null ? null : PreferenceManager.GetDefaultSharedPreferences(Context);

        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;
        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

        protected virtual void OnClick() { }
        protected virtual void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) { }

        protected bool CallChangeListener(Java.Lang.Object newValue)
        {
            if (PreferenceChange == null) return true;
            var e = new PreferenceChangeEventArgs(true, this, newValue);
            PreferenceChange(this, e);
            return e.Handled;
        }

        bool ShouldPersist => Screen != null && Persistent && Key != null;
        protected bool PersistString(string value)
        {
            if (!ShouldPersist) return false;
            if (value != GetPersistedString(null)) SharedPreferences.Edit().PutString(Key, value).Commit();
            return true;
        }
        protected string GetPersistedString(string defaultReturnValue) => ShouldPersist ? SharedPreferences.GetString(Key, defaultReturnValue) : defaultReturnValue;
        protected bool PersistBoolean(bool value)
        {
            if (!ShouldPersist) return false;
            if (!SharedPreferences.Contains(Key) || value != GetPersistedBoolean(!value)) SharedPreferences.Edit().PutBoolean(Key, value).Commit();
            return true;
        }
        protected bool GetPersistedBoolean(bool defaultReturnValue) => ShouldPersist ? SharedPreferences.GetBoolean(Key, defaultReturnValue) : defaultReturnValue;

        /// <summary>Added to a shown hierarchy: the stored value, else the default, as Android does.</summary>
        internal virtual void Attach(PreferenceActivity screen)
        {
            Screen = screen;
            if (ShouldPersist && SharedPreferences.Contains(Key)) OnSetInitialValue(true, null);
            else if (DefaultValue != null) OnSetInitialValue(false, DefaultValue);
        }

        /// <summary>A tap on its row: OnClick, then the click listener.</summary>
        internal void PerformClick()
        {
            OnClick();
            PreferenceClick?.Invoke(this, new PreferenceClickEventArgs(true, this));
        }

        /// <summary>Its row in the list: title and summary.</summary>
        internal virtual View MakeRow()
        {
            var row = new LinearLayout(Context);
            row.AddView(new TextView(Context) { IdName = "title", Text = Title });
            if (!string.IsNullOrEmpty(Summary)) row.AddView(new TextView(Context) { IdName = "summary", Text = Summary });
            return row;
        }

        public class PreferenceClickEventArgs : EventArgs
        {
            public PreferenceClickEventArgs(bool handled, Preference preference) { Handled = handled; Preference = preference; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
        }

        public class PreferenceChangeEventArgs : EventArgs
        {
            public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue) { Handled = handled; Preference = preference; NewValue = newValue; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
            public Java.Lang.Object NewValue { get; }
        }
    }

    public class CheckBoxPreference : Preference
    {
        bool isChecked;
        public CheckBoxPreference(Context context) : base(context) { }
        public bool Checked { get => isChecked; set { isChecked = value; PersistBoolean(value); } }
        protected override void OnClick()
        {
            bool value = !Checked;
            if (CallChangeListener(value)) Checked = value;
        }
        protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) =>
            Checked = restorePersistedValue ? GetPersistedBoolean(isChecked) : (bool)defaultValue;
        internal override View MakeRow()
        {
            var box = new CheckBox(Context) { IdName = "checkbox", Text = Title, Checked = isChecked };
            box.Click += (s, e) => PerformClick();
            return box;
        }
    }

    /// <summary>A preference whose value is chosen in a dialog (OK and Cancel, then OnDialogClosed).</summary>
    public abstract class DialogPreference : Preference
    {
        AlertDialog dialog;
        int whichButton;
        protected DialogPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string DialogTitle { get; set; }

        protected override void OnClick()
        {
            whichButton = (int)DialogButtonType.Negative;
            var builder = new AlertDialog.Builder(Context).SetTitle(DialogTitle ?? Title)
                .SetPositiveButton(Android.Resource.String.Ok, (s, e) => whichButton = e.Which)
                .SetNegativeButton(Android.Resource.String.Cancel, (s, e) => whichButton = e.Which);
            OnPrepareDialogBuilder(builder);
            dialog = builder.Create();
            dialog.DismissEvent += (s, e) => OnDialogClosed(whichButton == (int)DialogButtonType.Positive);
            dialog.Show();
        }
        protected virtual void OnPrepareDialogBuilder(AlertDialog.Builder builder) { }
        protected virtual void OnDialogClosed(bool positiveResult) { }

        /// <summary>Closes the dialog as if that button had been pressed.</summary>
        internal void CloseDialog(DialogButtonType which)
        {
            whichButton = (int)which;
            dialog.Dismiss();
        }
    }

    public class ListPreference : DialogPreference
    {
        string[] entries, entryValues;
        string value;
        int clickedIndex;

        public ListPreference(Context context) : this(context, null) { }
        public ListPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Value { get => value; set { this.value = value; PersistString(value); } }
        public string Entry { get { int i = FindIndexOfValue(value); return i >= 0 && entries != null ? entries[i] : null; } }
        public int FindIndexOfValue(string value) => value == null || entryValues == null ? -1 : Array.LastIndexOf(entryValues, value);
        public string[] GetEntries() => entries;
        public string[] GetEntryValues() => entryValues;
        /// <summary>As in Mono.Android, the string[] form hands on to the virtual ICharSequence[] one.</summary>
        public void SetEntries(string[] entries) => SetEntries(entries?.Select(x => (Java.Lang.ICharSequence)new Java.Lang.String(x)).ToArray());
        public virtual void SetEntries(Java.Lang.ICharSequence[] entries) => this.entries = entries?.Select(x => x.ToString()).ToArray();
        public void SetEntryValues(string[] entryValues) => this.entryValues = entryValues;

        /// <summary>One choice: picking an entry closes the dialog with it.</summary>
        protected override void OnPrepareDialogBuilder(AlertDialog.Builder builder)
        {
            if (entries == null || entryValues == null)
                throw new Java.Lang.IllegalStateException("ListPreference requires an entries array and an entryValues array.");
            clickedIndex = FindIndexOfValue(value);
            builder.SetSingleChoiceItems(entries, clickedIndex, (s, e) => { clickedIndex = e.Which; CloseDialog(DialogButtonType.Positive); });
            builder.SetPositiveButton((string)null, null);
        }
        protected override void OnDialogClosed(bool positiveResult)
        {
            if (positiveResult && clickedIndex >= 0 && entryValues != null && CallChangeListener(entryValues[clickedIndex]))
                Value = entryValues[clickedIndex];
        }
        protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) =>
            Value = restorePersistedValue ? GetPersistedString(value) : (string)defaultValue;
    }

    public abstract class PreferenceGroup : Preference
    {
        internal readonly List<Preference> Children = new List<Preference>();
        protected PreferenceGroup(Context context) : base(context) { }

        public bool AddPreference(Preference preference)
        {
            // Adding a preference that is already a child lists it twice here, whereas Android's
            // PreferenceGroup keeps a single entry and returns true.
            Children.Add(preference);
            if (Screen != null) preference.Attach(Screen);
            return true;
        }
        /// <summary>
        /// Only the children are searched in this stub, whereas Android's PreferenceGroup first
        /// returns itself when its own key matches.
        /// </summary>
        public Preference FindPreference(string key)
        {
            foreach (var p in Children)
            {
                if (p.Key == key) return p;
                var found = (p as PreferenceGroup)?.FindPreference(key);
                if (found != null) return found;
            }
            return null;
        }
        internal override void Attach(PreferenceActivity screen)
        {
            base.Attach(screen);
            foreach (var p in Children) p.Attach(screen);
        }
        /// <summary>The rows it shows: each child, a category followed by its own.</summary>
        internal IEnumerable<Preference> Rows() => Children.SelectMany(p => p is PreferenceCategory c ? new[] { p }.Concat(c.Rows()) : new[] { p });
    }

    public class PreferenceCategory : PreferenceGroup
    {
        public PreferenceCategory(Context context) : base(context) { }
    }

    public sealed class PreferenceScreen : PreferenceGroup
    {
        internal PreferenceScreen(Context context) : base(context) { }
    }

    /// <summary>Shows its preference hierarchy as a list (android:id/list); a tap on a row clicks its preference.</summary>
    public class PreferenceActivity : Activity
    {
        public PreferenceScreen PreferenceScreen { get; private set; }

        public void AddPreferencesFromResource(int preferencesResId)
        {
            var path = Host.ResFile("xml", Host.ResName("Xml", preferencesResId));
            if (path == null) throw new Android.Content.Res.Resources.NotFoundException("XML resource ID #0x" + preferencesResId.ToString("x"));
            if (PreferenceScreen == null)
            {
                PreferenceScreen = new PreferenceScreen(this);
                PreferenceScreen.Attach(this);
                var list = new ListView(this) { Id = Android.Resource.Id.List, IdName = "list", Adapter = new RowAdapter(PreferenceScreen) };
                list.ItemClick += (s, e) => PreferenceScreen.Rows().ElementAt(e.Position).PerformClick();
                SetContentView(list);
            }
            Inflate(XDocument.Load(path).Root, PreferenceScreen);
        }

        public Preference FindPreference(string key) => PreferenceScreen?.FindPreference(key);

        void Inflate(XElement element, PreferenceGroup group)
        {
            foreach (var e in element.Elements())
            {
                string A(string name) => (string)e.Attribute(Host.AndroidNs + name);
                // Only these four tags inflate here; any other, such as EditTextPreference,
                // SwitchPreference or a nested PreferenceScreen, throws, whereas Android inflates
                // them.
                Preference p = e.Name.LocalName switch
                {
                    "Preference" => new Preference(this),
                    "CheckBoxPreference" => new CheckBoxPreference(this),
                    "ListPreference" => new ListPreference(this),
                    "PreferenceCategory" => new PreferenceCategory(this),
                    _ => throw new InflateException("Error inflating class " + e.Name.LocalName),
                };
                // Only key, title, summary, defaultValue, entries and entryValues are read;
                // attributes such as android:enabled, android:persistent or android:dependency are
                // ignored here, unlike on Android.
                p.Key = A("key");
                p.Title = Host.ResolveText(A("title"));
                p.Summary = Host.ResolveText(A("summary"));
                if (A("defaultValue") != null)
                    p.DefaultValue = p is CheckBoxPreference ? (Java.Lang.Object)(A("defaultValue") == "true") : Host.ResolveText(A("defaultValue"));
                if (p is ListPreference list)
                {
                    string[] Array(string name) => name == null ? null : Resources.GetStringArray(Host.ResId("Array", name.Substring(name.IndexOf('/') + 1)));
                    list.SetEntries(Array(A("entries")));
                    list.SetEntryValues(Array(A("entryValues")));
                }
                if (p is PreferenceGroup inner) Inflate(e, inner);
                group.AddPreference(p);
            }
        }

        sealed class RowAdapter : BaseAdapter
        {
            readonly PreferenceScreen screen;
            internal RowAdapter(PreferenceScreen screen) { this.screen = screen; }
            public override int Count => screen.Rows().Count();
            public override Java.Lang.Object GetItem(int position) => screen.Rows().ElementAt(position);
            public override long GetItemId(int position) => position;
            public override View GetView(int position, View convertView, ViewGroup parent) => screen.Rows().ElementAt(position).MakeRow();
        }
    }
}
