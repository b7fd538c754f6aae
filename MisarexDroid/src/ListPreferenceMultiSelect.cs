/*
 * Provides a ListPreference whose dialog lets the user check several entries and stores them as
 * one string, with the chosen entry values joined by a separator. When the dialog opens, the
 * stored value is split and matched against the entry values to tick the saved items. Clicks
 * update a bool array that runs parallel to the entries. On a positive close, the checked values
 * are joined, offered to the change listener, and then saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Preferences;
using JavaObject = Java.Lang.Object;

namespace Misarex.Droid
{
	internal class ListPreferenceMultiSelect : ListPreference
	{
		string	separator;
		/// <summary>
		/// When null, which it is unless set elsewhere, no entry acts as a "check all" row.
		/// </summary>
		string	checkAllKey;
		/// <summary>
		/// Index i records whether entry i is checked, so its length must match the entries.
		/// </summary>
		bool[]	mClickedDialogEntryIndices;
		Context context;
		/// <summary>
		/// True only when built with attributes; it decides whether OnDialogClosed also calls
		/// PersistString.
		/// </summary>
		bool dynCreated;

		static readonly string DEFAULT_SEPARATOR	= "#";

		public ListPreferenceMultiSelect (Context context
			, IAttributeSet attrs)
			: base (context, attrs)
		{
			this.context = context;

			if(attrs != null)
			{
				dynCreated = true;
				this.separator		= DEFAULT_SEPARATOR;
				// With no attributes, the array stays null until SetEntries sizes it.
				mClickedDialogEntryIndices	= new bool[GetEntries ().Length];
			}
			else
				this.separator = DEFAULT_SEPARATOR;
		}

		public ListPreferenceMultiSelect(Context context) : this(context, null)
		{}

		public override void	SetEntries (Java.Lang.ICharSequence[] entries)
		{
			base.SetEntries (entries);
			mClickedDialogEntryIndices =
				new bool [entries.Length];
		}

		protected	override	void	OnPrepareDialogBuilder (
			Android.App.AlertDialog.Builder builder)
		{
			/*
			 * Quote original: 
			 * 	"The dialog's positive button should be used to persist the selected
			 * 		item(s)."
			 */

			string[]	entries	= GetEntries ();
			string[]	entryValues	= GetEntryValues ();

			if ((entries == null) || (entryValues == null)
				|| (entries.Length != entryValues.Length))
				throw new Java.Lang.IllegalStateException (
					"ListPreference requires an entries array"
					+ " and an entryValues array which are both"
					+ " the same length");

			// Restoring first means the dialog opens showing the saved selection rather than stale
			// clicks.
			restoreCheckedEntries ();
			builder.SetMultiChoiceItems (
				entries, mClickedDialogEntryIndices,
				ListClicked);
		}

		void ListClicked(object sender, DialogMultiChoiceClickEventArgs e)
		{
			// A check-all row ticks or unticks every row, and then its own flag is set like any
			// other.
			if(isCheckAllValue(e.Which))
			{
				checkAll((Android.App.AlertDialog)sender, e.IsChecked);
			}
			mClickedDialogEntryIndices[e.Which] = e.IsChecked;
		}

		bool isCheckAllValue(int which)
		{
			string[] entryValues = GetEntryValues();
			return ((this.checkAllKey != null) && entryValues[which].Equals(checkAllKey));
		}

		void checkAll(AlertDialog dialog, bool val)
		{
			var lv = dialog.ListView;
			var count = lv.Count;
			for(var i = 0; i < count; i++)
			{
				lv.SetItemChecked(i, val);
				mClickedDialogEntryIndices[i] = val;
			}
		}


		/// <summary>
		/// For example, "a#b" gives ["a","b"]. An empty or null value gives null, which means
		/// nothing is checked.
		/// </summary>
		public string[] parseStoredValue(string val)
		{
			if (string.IsNullOrEmpty(val))
			{
				return null;
			}
			else
			{
				return val.Split(new string[] { this.separator }, StringSplitOptions.None);
			}
		}

		private void restoreCheckedEntries()
		{
			string[] entryValues = GetEntryValues();

			string[] vals = parseStoredValue(Value);
			// Checks left from a cancelled dialog are dropped, so only what was saved shows.
			Array.Clear(mClickedDialogEntryIndices, 0, mClickedDialogEntryIndices.Length);

			if(vals != null)
			{
				List<string> valuesList = vals.ToList<string>();

				for(var i = 0; i < entryValues.Length; i++)
				{
					string entry = entryValues[i];
					if(valuesList.Contains(entry))
					{
						mClickedDialogEntryIndices[i] = true;
					}
				}

			}
		}

		protected override void OnDialogClosed(bool positiveResult)
		{
			List<String> valueList = new List<string>();
			string[] entryValues = GetEntryValues();

			if(positiveResult && (entryValues != null))
			{
				for(var i = 0; i < entryValues.Length; i++)
				{
					if(mClickedDialogEntryIndices[i])
					{
						string val = entryValues[i];

						if((this.checkAllKey == null) || !val.Equals(checkAllKey))
						{
							valueList.Add(val);
						}

					}
				}

				// Checked values "a" and "c" become "a#c". With no values checked, the result is
				// the empty string.
				string value = string.Join(this.separator, valueList);

				// The listener can veto the change, in which case Value is left unchanged.
				if(CallChangeListener(value))
				{
					Value = value;
					if(dynCreated)
					{
						PersistString(value);
					}
				}
			}
		}

		/// <summary>
		/// Only whole tokens match: contains("b", "a#bc", "#") is false, and contains("bc", "a#bc",
		/// "#") is true.
		/// </summary>
		public static bool contains(string straw, string haystack, string separator)
		{
			if(separator == null)
				separator = DEFAULT_SEPARATOR;
			
			string[] vals	= haystack.Split(new string[]{separator}, StringSplitOptions.None);

			foreach (string val in vals)
			{
				if(val.Equals(straw))
					return true;
			}

			return false;
		}
	}
}
