// Stand-in for the phone's display: prints the foreground activity's views, its list rows, its
// maps' markers and its open dialogs as text, after the UI queue has settled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Device
{
    static class Screen
    {
        static readonly HashSet<Type> plainLayouts = new HashSet<Type>
        {
            typeof(FrameLayout), typeof(LinearLayout), typeof(RelativeLayout), typeof(ScrollView), typeof(HorizontalScrollView), typeof(ViewGroup),
        };

        /// <summary>Waits for the app to settle, asks the list adapters for their rows, waits
        /// again (rows may load images), then prints.</summary>
        internal static void Show()
        {
            Host.WaitIdle();
            // Rows are asked for here, just before printing, rather than during layout as on
            // Android, where an AdapterView calls its adapter's GetView while it lays out its
            // children.
            Host.Ui.Invoke(() => { foreach (var root in Roots()) MakeRows(root); });
            Host.WaitIdle();
            var text = Host.Ui.Invoke(Render);
            Host.Print(text.TrimEnd('\n'));
        }

        static IEnumerable<View> Roots()
        {
            if (Tasks.Top != null) yield return Tasks.Top.Decor;
            foreach (var d in Tasks.Dialogs.Where(d => d.Owner == Tasks.Top)) yield return d.Content;
        }

        static void MakeRows(View v)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            if (v is AdapterView list) foreach (var row in list.MakeRows()) MakeRows(row);
            if (v is ViewGroup g) foreach (var c in g.Children) MakeRows(c);
        }

        static string Render()
        {
            var sb = new StringBuilder();
            var top = Tasks.Top;
            sb.Append("== ").Append(top == null ? "(no activity)" : top.GetType().Name).Append(" ==\n");
            if (top == null) return sb.ToString();
            foreach (var c in top.Decor.Children) View(sb, c, 0);
            foreach (var map in Maps())
                foreach (var marker in map.Value.Markers)
                    sb.Append(Host.ResName("Id", map.Key)).Append(" map marker ").Append(FormattableString.Invariant($"{marker.Position.Latitude} {marker.Position.Longitude}")).Append('\n');
            foreach (var d in Tasks.Dialogs.Where(d => d.Owner == top).ToArray()) Dialog(sb, d);
            return sb.ToString();
        }

        /// <summary>The maps of the foreground activity's fragments, by fragment id.</summary>
        internal static IEnumerable<KeyValuePair<int, Android.Gms.Maps.GoogleMap>> Maps() =>
            Tasks.Top == null ? Enumerable.Empty<KeyValuePair<int, Android.Gms.Maps.GoogleMap>>()
                : Tasks.Top.FragmentManager.Made.Where(f => (f.Value as Android.Gms.Maps.MapFragment)?.Map != null)
                    .Select(f => new KeyValuePair<int, Android.Gms.Maps.GoogleMap>(f.Key, ((Android.Gms.Maps.MapFragment)f.Value).Map));

        internal static string IdName(View v) => v.IdName ?? (v.Id != Android.Views.View.NoId ? Host.ResName("Id", v.Id) : null);

        static void View(StringBuilder sb, View v, int depth)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            var id = IdName(v);
            bool transparent = id == null && plainLayouts.Contains(v.GetType());
            if (!transparent) sb.Append(' ', depth * 2).Append(Describe(v, id)).Append('\n');
            int inner = transparent ? depth : depth + 1;
            if (v is AdapterView list)
                for (int i = 0; i < list.Rows.Count; i++)
                {
                    sb.Append(' ', inner * 2).Append("[row ").Append(i).Append("]\n");
                    View(sb, list.Rows[i], inner + 1);
                }
            else if (v is ViewGroup g)
                foreach (var c in g.Children) View(sb, c, inner);
        }

        static string Describe(View v, string id)
        {
            var parts = new List<string>();
            if (id != null) parts.Add(id);
            parts.Add(v.GetType().Name);
            if (v is CompoundButton cb) parts.Add(cb.Checked ? "[x]" : "[ ]");
            if (v is TextView tv)
            {
                parts.Add(Quote(tv.Text));
                if (tv.Text.Length == 0 && !string.IsNullOrEmpty(tv.Hint)) parts.Add("hint=" + Quote(tv.Hint));
            }
            if (v is ImageView iv)
            {
                if (iv.ImageUrl != null) parts.Add(iv.ImageUrl + (iv.ImageState != null ? " (" + iv.ImageState + ")" : ""));
                else if (iv.DrawableName != null) parts.Add(iv.DrawableName);
                if (iv.Drawable is AnimationDrawable ad && ad.IsRunning) parts.Add("(animating)");
            }
            if (v is Android.Webkit.WebView web) parts.Add((web.Url ?? "(blank)") + (web.State != null ? " (" + web.State + ")" : "") + (string.IsNullOrEmpty(web.Title) ? "" : " " + Quote(web.Title)));
            if (v is AdapterView list) parts.Add("(" + list.Rows.Count + " rows)");
            if (v is SwipeRefreshLayout srl && srl.Refreshing) parts.Add("(refreshing)");
            if (v is ProgressBar pb && !pb.Indeterminate && pb.Progress > 0) parts.Add(pb.Progress + "/" + pb.Max);
            if (!v.Enabled) parts.Add("(disabled)");
            return string.Join(" ", parts);
        }

        static void Dialog(StringBuilder sb, Dialog d)
        {
            sb.Append("-- dialog").Append(d.TitleText != null ? ": " + d.TitleText : "").Append(" --\n");
            if (d is AlertDialog a)
            {
                if (a.Message != null) sb.Append("  ").Append(Quote(a.Message)).Append('\n');
                for (int i = 0; a.Items != null && i < a.Items.Length; i++)
                {
                    sb.Append("  item ");
                    if (a.CheckedItems != null) sb.Append(a.CheckedItems[i] ? "[x] " : "[ ] ");
                    else if (a.CheckedItem != -2) sb.Append(a.CheckedItem == i ? "(o) " : "( ) ");
                    sb.Append(Quote(a.Items[i])).Append('\n');
                }
            }
            foreach (var c in d.Content.Children) View(sb, c, 1);
            if (d is AlertDialog b)
                foreach (var button in b.Buttons) sb.Append("  button ").Append(Quote(button.Text)).Append('\n');
        }

        internal static string Quote(string s) =>
            "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "").Replace("\t", "\\t") + "\"";
    }
}
