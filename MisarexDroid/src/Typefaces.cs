/*
 * Applies bundled font files from the assets "fonts" folder to views, choosing the file by a TF
 * value. Each file is loaded at most once and kept in a static cache shared across threads.
 * Unknown TF values and views that are not text views are skipped, and the latter also trigger a
 * debugger break.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Diagnostics;

namespace Misarex.Droid
{
	public static class Typefaces
	{
		private static readonly Dictionary<string, Typeface> cache = new Dictionary<string, Typeface>();

		private static Typeface Get(Context context, string name)
		{
			// The lock makes the check-then-add step atomic, so concurrent callers cannot add the
			// same key twice.
			lock (cache)
			{
				if (!cache.ContainsKey(name))
				{
					var t = Typeface.CreateFromAsset(context.Assets, string.Format("fonts/{0}", name));
					cache.Add(name, t);
				}
				return cache[name];
			}
		}

		public static void Set(View view, TF font, TypefaceStyle tfstyle = TypefaceStyle.Normal)
		{
			string fontFile = "";
			switch (font)
			{
				case TF.BebasNeue:
					fontFile = "bebasneue_regular.otf";
					break;
				case TF.Segoe:
					fontFile = "segoe_ui.ttf";
					break;
				case TF.SegoeLight:
					fontFile = "segoe_ui_light.ttf";
					break;
			}

			// A TF value without a case above leaves fontFile empty, so nothing is applied.
			if (fontFile == "")
				return;

			Typeface tf = Get(view.Context, fontFile);

			if(tf == null)
				return;
			if(view is TextView)
			{
				var v = (TextView)view;

				// Cached instances are shared, so an equal typeface in the same style is skipped.
				if(v.Typeface == null || !v.Typeface.Equals(tf) || v.Typeface.Style != tfstyle)
				{
					v.SetTypeface(tf, tfstyle);
				}
			}
			else if(view is Button)
			{
				var v = (Button)view;

				if(v.Typeface == null || !v.Typeface.Equals(tf) || v.Typeface.Style != tfstyle)
				{
					v.SetTypeface(tf, tfstyle);
				}
			}
			else
			{
				// For any other view type, execution stops here when a debugger is attached;
				// otherwise the call just returns.
				Debugger.Break();
			}
		}
	}
}
