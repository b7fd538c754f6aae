// Stand-in for the AndroidX libraries the Misarex app binds beyond SwipeRefreshLayout: Core
// (ContextCompat and ActivityCompat permissions, which the stand-in device has all granted;
// FileProvider content URIs) and RecyclerView (its items laid out as children). Only the members
// the Misarex app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }

    public class FileProvider : Java.Lang.Object
    {
        static readonly Dictionary<string, string> files = new Dictionary<string, string>();

        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var uri = Android.Net.Uri.Parse("content://" + authority + "/files/" + file.Name);
            lock (files) files[uri.ToString()] = file.AbsolutePath;
            return uri;
        }

        /// <summary>The file behind a URI this provider gave, else null.</summary>
        internal static string PathOf(Android.Net.Uri uri)
        {
            lock (files) return files.TryGetValue(uri.ToString(), out var path) ? path : null;
        }
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public interface IOnRequestPermissionsResultCallback : IJavaObject
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults);
        }

        /// <summary>The person grants them all.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Android.OS.Looper.MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
    }
}

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>Lays out every item once it has an adapter and a layout manager, and again when
    /// the adapter says its data changed; tapping an item is a click on its view.</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        LayoutManager layout;
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Adapter GetAdapter() => adapter;
        public void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null) this.adapter.Owner = null;
            this.adapter = adapter;
            if (adapter != null) adapter.Owner = this;
            Relayout();
        }
        public LayoutManager GetLayoutManager() => layout;
        public void SetLayoutManager(LayoutManager layout) { this.layout = layout; Relayout(); }

        internal void Relayout()
        {
            RemoveAllViews();
            if (adapter == null || layout == null) return;
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                holder.LayoutPosition = i;
                adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public void NotifyDataSetChanged() => Owner?.Relayout();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int LayoutPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class GridLayoutManager : RecyclerView.LayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) { SpanCount = spanCount; }
        public int SpanCount { get; }
    }
}
