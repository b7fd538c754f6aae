// Stand-in for a person's hands on the phone: the device's commands, one a line on stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Device
{
    static class Commands
    {
        const string Help = "commands: screen | tap ID|TEXT | longtap ID|TEXT | type ID TEXT | item LIST N | swipe ID | dialog TEXT | back"
            + " | start ACTIVITY [KEY=VALUE ...] | broadcast ACTION [KEY=VALUE ...] | gps LAT LNG | map LAT LNG | push KEY=VALUE ... | token"
            + " | network on|off | wait MS | quit";

        internal static void Run(TextReader input)
        {
            bool echo = Console.IsInputRedirected;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (echo) Host.Print("> " + line);
                int sp = line.IndexOf(' ');
                string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                if (cmd == "quit" || cmd == "exit") return;
                try
                {
                    if (!Do(cmd, rest)) { Host.Print("NOTE: " + Help); continue; }
                }
                catch (Exception e) { Host.Crash(e); }
                Screen.Show();
            }
        }

        static bool Do(string cmd, string rest)
        {
            switch (cmd)
            {
                case "screen": return true;
                case "tap": Host.Ui.Invoke(() => Tap(rest, false)); return true;
                case "longtap": Host.Ui.Invoke(() => Tap(rest, true)); return true;
                case "type":
                {
                    var (id, text) = Split(rest);
                    Host.Ui.Invoke(() =>
                    {
                        if (Find(id, byText: false) is TextView tv) tv.Text = Unquote(text);
                        else Host.Print("NOTE: no text field \"" + id + "\" on the screen");
                    });
                    return true;
                }
                case "item":
                {
                    var (id, n) = Split(rest);
                    if (!int.TryParse(n, out var pos)) return false;
                    Host.Ui.Invoke(() => Item(id, pos));
                    return true;
                }
                case "swipe":
                    Host.Ui.Invoke(() =>
                    {
                        if (Find(rest, byText: false) is SwipeRefreshLayout s) { if (!s.Pull()) Host.Print("NOTE: nothing handles the refresh"); }
                        else Host.Print("NOTE: no pull-to-refresh view \"" + rest + "\"");
                    });
                    return true;
                case "dialog":
                    Host.Ui.Invoke(() =>
                    {
                        if (!(Tasks.TopDialog is AlertDialog d)) Host.Print("NOTE: no dialog is open");
                        else if (!d.Press(Unquote(rest))) Host.Print("NOTE: the dialog has no button or entry \"" + rest + "\"");
                    });
                    return true;
                case "back": Host.Ui.Invoke(Tasks.Back); return true;
                case "start":
                {
                    var words = Words(rest);
                    if (words.Count == 0) return false;
                    var type = Program.FindActivity(words[0]);
                    if (type == null) { Host.Print("NOTE: the app has no activity \"" + words[0] + "\""); return true; }
                    var intent = Extras(new Intent(Host.App, type) { Flags = ActivityFlags.NewTask }, words.Skip(1));
                    Host.Ui.Invoke(() => Tasks.DoStart(null, intent, -1));
                    return true;
                }
                case "broadcast":
                {
                    var words = Words(rest);
                    if (words.Count == 0) return false;
                    var intent = Extras(new Intent(words[0]), words.Skip(1));
                    Host.Ui.Invoke(() => { if (Tasks.DeliverBroadcast(intent) == 0) Host.Print("NOTE: no receiver for " + words[0]); });
                    return true;
                }
                case "gps":
                case "map":
                {
                    var w = Words(rest);
                    if (w.Count != 2 || !double.TryParse(w[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                        || !double.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)) return false;
                    if (cmd == "gps") Host.SetGps(lat, lng);
                    else Host.Ui.Invoke(() =>
                    {
                        var map = Screen.Maps().Select(m => m.Value).FirstOrDefault();
                        if (map == null) Host.Print("NOTE: no map on the screen");
                        else map.Click(new Android.Gms.Maps.Model.LatLng(lat, lng));
                    });
                    return true;
                }
                case "push":
                {
                    var data = new Dictionary<string, string>();
                    foreach (var w in Words(rest)) { int eq = w.IndexOf('='); if (eq > 0) data[w.Substring(0, eq)] = w.Substring(eq + 1); }
                    Firebase.Iid.FirebaseHost.Push(data);
                    return true;
                }
                case "token": Firebase.Iid.FirebaseHost.Refresh(); return true;
                case "network":
                    if (rest != "on" && rest != "off") return false;
                    Host.NetworkOn = rest == "on";
                    Host.Ui.Invoke(() => Tasks.DeliverBroadcast(new Intent(Android.Net.ConnectivityManager.ConnectivityAction)));
                    return true;
                case "wait":
                    if (!int.TryParse(rest, out var ms)) return false;
                    Thread.Sleep(ms);
                    return true;
                default: return false;
            }
        }

        static void Tap(string what, bool longTap)
        {
            var v = Find(Unquote(what), byText: true);
            if (v == null) { if (!blocked) Host.Print("NOTE: nothing \"" + what + "\" on the screen"); return; }
            if (!v.Enabled) { Host.Print("NOTE: \"" + what + "\" is disabled"); return; }
            if (!longTap && v is TextView tv && tv.LinkAt(Unquote(what)) is string link)
            {
                tv.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)));
                return;
            }
            for (var x = v; x != null; x = (View)x.Parent)
            {
                if (!longTap && x.HandlesClick) { x.PerformClick(); return; }
                if (longTap && x.HandlesLongClick) { x.PerformLongClick(); return; }
                if (longTap && x.LongTouch()) return;
                if (x.ListParent is AdapterView list)
                {
                    int pos = list.Rows.IndexOf(x);
                    bool done = longTap ? list.PerformItemLongClick(x, pos) : list.PerformItemClick(x, pos, list.GetItemIdAtPosition(pos));
                    if (!done) Host.Print("NOTE: nothing handles a " + (longTap ? "long tap" : "tap") + " on row " + pos + " of " + Screen.IdName(list));
                    return;
                }
            }
            if (!(v is EditText)) Host.Print("NOTE: nothing handles a " + (longTap ? "long tap" : "tap") + " on \"" + what + "\"");
        }

        static void Item(string id, int pos)
        {
            var found = Find(id, byText: false);
            if (found is AndroidX.RecyclerView.Widget.RecyclerView grid)
            {
                // The position is used as an index into the attached children. On a real
                // RecyclerView only the laid-out rows are attached, so after a scroll that index
                // differs from the adapter position.
                if (!(grid.GetChildAt(pos) is View cell)) Host.Print("NOTE: " + id + " has " + grid.ChildCount + " items");
                else if (!cell.PerformClick()) Host.Print("NOTE: nothing handles a tap on item " + pos + " of " + id);
                return;
            }
            if (!(found is AdapterView list)) { Host.Print("NOTE: no list \"" + id + "\" on the screen"); return; }
            if (list.Rows.Count != list.Count) list.MakeRows();
            if (pos < 0 || pos >= list.Rows.Count) { Host.Print("NOTE: " + id + " has " + list.Rows.Count + " rows"); return; }
            if (!list.PerformItemClick(list.Rows[pos], pos, list.GetItemIdAtPosition(pos))) Host.Print("NOTE: nothing handles a tap on row " + pos + " of " + id);
        }

        /// <summary>A visible view of the open dialog, else of the foreground activity: by id
        /// name, then by text (exact, any case, part).</summary>
        static bool blocked;
        static View Find(string what, bool byText)
        {
            blocked = false;
            var d = Tasks.TopDialog;
            var root = d != null ? (View)d.Content : Tasks.Top?.Decor;
            if (root == null) return null;
            if (d != null && d.Content.ChildCount == 0) { Host.Print("NOTE: a dialog is open; use `dialog TEXT` or `back`"); blocked = true; return null; }
            var all = new List<View>();
            Collect(root, all);
            return all.FirstOrDefault(v => Screen.IdName(v) == what)
                ?? (!byText ? null
                    : all.FirstOrDefault(v => v is TextView t && t.Text == what)
                    ?? all.FirstOrDefault(v => v is TextView t && string.Equals(t.Text, what, StringComparison.OrdinalIgnoreCase))
                    ?? all.FirstOrDefault(v => v is TextView t && what.Length > 0 && t.Text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        static void Collect(View v, List<View> into)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            into.Add(v);
            // as on a phone, a list shows its adapter's rows as soon as the adapter changes
            if (v is AdapterView list) foreach (var r in list.Rows.Count != list.Count ? list.MakeRows() : list.Rows) Collect(r, into);
            if (v is ViewGroup g) foreach (var c in g.Children) Collect(c, into);
        }

        static Intent Extras(Intent intent, IEnumerable<string> pairs)
        {
            foreach (var p in pairs)
            {
                int eq = p.IndexOf('=');
                if (eq <= 0) continue;
                string key = p.Substring(0, eq), value = p.Substring(eq + 1);
                // a key given again makes a list of strings
                var same = pairs.Where(x => x.StartsWith(key + "=")).Select(x => x.Substring(eq + 1)).ToList();
                if (same.Count > 1) intent.PutStringArrayListExtra(key, same);
                else if (int.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var n)) intent.PutExtra(key, n);
                else intent.PutExtra(key, value);
            }
            return intent;
        }

        static (string, string) Split(string rest)
        {
            rest = rest.Trim();
            int sp = rest.IndexOf(' ');
            return sp < 0 ? (rest, "") : (rest.Substring(0, sp), rest.Substring(sp + 1));
        }

        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        /// <summary>Words split at spaces; "double quotes" keep spaces (also in KEY="a b").</summary>
        static List<string> Words(string s)
        {
            var words = new List<string>(); var cur = new System.Text.StringBuilder(); bool q = false, any = false;
            foreach (char c in s)
            {
                if (c == '"') { q = !q; any = true; continue; }
                if (c == ' ' && !q) { if (any) words.Add(cur.ToString()); cur.Clear(); any = false; continue; }
                cur.Append(c); any = true;
            }
            if (any) words.Add(cur.ToString());
            return words;
        }
    }
}
