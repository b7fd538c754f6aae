using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;
using System;
using System.Reflection;

namespace Misarex.Droid.Screens.IdHelpers
{
    /// <summary>
    /// Helper class for resolving view IDs.
    /// Provides safe ID resolution that works even if generated ID references are missing.
    /// </summary>
    public static class MigrationHelpers
    {
        /// <summary>
        /// Safely resolves a resource ID by name, with fallback to 0 if not found.
        /// </summary>
        /// <param name="activity">The activity context</param>
        /// <param name="name">The resource name to resolve</param>
        /// <returns>The resource ID or 0 if not found</returns>
        public static int GetResourceId(Activity activity, string name)
        {
            try
            {
                // First try the generated Resource.Id reference
                var field = typeof(Resource.Id).GetField(name);
                if (field != null)
                {
                    return (int)field.GetValue(null);
                }
            }
            catch
            {
                // Fall through to runtime resolution
            }

            try
            {
                // Try runtime resource resolution
                return activity.Resources.GetIdentifier(name, "id", activity.PackageName);
            }
            catch
            {
                return 0; // View not found
            }
        }

        /// <summary>
        /// Safely finds a view by type, with recursive search if ID not found.
        /// </summary>
        /// <typeparam name="T">The view type to find</typeparam>
        /// <param name="parent">The parent view to search in</param>
        /// <returns>The found view or null</returns>
        public static T FindViewByType<T>(View parent) where T : View
        {
            if (parent is T view)
            {
                return view;
            }

            if (parent is ViewGroup viewGroup)
            {
                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    var result = FindViewByType<T>(viewGroup.GetChildAt(i));
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Safely finds a view with ID fallback to type-based search.
        /// </summary>
        /// <typeparam name="T">The view type to find</typeparam>
        /// <param name="activity">The activity containing the view</param>
        /// <param name="viewName">The ID name to search for</param>
        /// <returns>The found view or null</returns>
        public static T FindViewSafely<T>(Activity activity, string viewName) where T : View
        {
            // First try by resource ID
            int resourceId = GetResourceId(activity, viewName);
            if (resourceId != 0)
            {
                return activity.FindViewById(resourceId) as T;
            }

            // Fallback to type-based search
            return FindViewByType<T>(activity.Window.DecorView.RootView);
        }

        /// <summary>
        /// Safely finds any view by its ID name.
        /// </summary>
        /// <param name="activity">The activity containing the view</param>
        /// <param name="viewName">The ID name to search for</param>
        /// <returns>The found view or null</returns>
        public static View FindViewSafely(Activity activity, string viewName)
        {
            // First try by resource ID
            int resourceId = GetResourceId(activity, viewName);
            if (resourceId != 0)
            {
                return activity.FindViewById(resourceId);
            }

            return null;
        }

        /// <summary>
        /// Handles SwipeRefreshLayout ID issues by using safe resolution.
        /// </summary>
        /// <param name="activity">The activity</param>
        /// <param name="swipeRefreshLayoutName">The name of the SwipeRefreshLayout ID</param>
        /// <param name="onRefreshAction">The refresh action to set</param>
        /// <returns>The configured SwipeRefreshLayout or null</returns>
        public static SwipeRefreshLayout SetupSwipeRefreshLayout(Activity activity, string swipeRefreshLayoutName, System.EventHandler onRefreshAction)
        {
            var swipeRefresh = FindViewSafely<SwipeRefreshLayout>(activity, swipeRefreshLayoutName);
            if (swipeRefresh != null && onRefreshAction != null)
            {
                swipeRefresh.Refresh += onRefreshAction;
            }
            return swipeRefresh;
        }

        /// <summary>
        /// Handles ListView finding within SwipeRefreshLayout with fallback.
        /// </summary>
        /// <param name="activity">The activity</param>
        /// <param name="listViewName">The name of the ListView ID</param>
        /// <param name="swipeRefreshLayout">Optional SwipeRefreshLayout as fallback source</param>
        /// <returns>The found ListView or null</returns>
        public static Android.Widget.ListView SetupListView(Activity activity, string listViewName, SwipeRefreshLayout swipeRefreshLayout = null)
        {
            var listView = FindViewSafely<Android.Widget.ListView>(activity, listViewName);
            
            // If not found directly, try to get it from SwipeRefreshLayout
            if (listView == null && swipeRefreshLayout != null)
            {
                listView = swipeRefreshLayout.GetChildAt(0) as Android.Widget.ListView;
            }
            
            return listView;
        }

        /// <summary>
        /// Writes a migration message in debug builds.
        /// </summary>
        public static void LogMigration(string tag, string message)
        {
            // Only log in debug builds
            #if DEBUG
            Console.WriteLine($"[MIGRATION] {tag}: {message}");
            #endif
        }
    }
}
