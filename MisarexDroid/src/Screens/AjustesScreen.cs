/*
 * Settings screen built from the preferences XML, to which it adds one multi-select notification
 * preference for each stored municipality. Each of these preferences offers the fixed emergency
 * entries plus any saved info items that belong to that municipality. Changing one saves the new
 * value, flags a pending registration and re-registers on a background thread. While the screen is
 * resumed, it listens for shared-preference changes so the notice-type list shows its current
 * entry as its summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using Misarex.BL;
using Misarex.BL.Managers;
using Java.IO;
using Misarex.Core;
using System.Threading;

namespace Misarex.Droid.Screens
{
    [Activity(Theme = "@android:style/Theme.NoTitleBar", Label = "AjustesScreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AjustesScreen : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        private static Java.IO.File _file;

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            AddPreferencesFromResource(Resource.Xml.preferences);

            IList<Municipio> munis = MunicipiosManager.GetMunicipios();
            // With no municipalities, no per-municipality preferences are added.
            if (munis.Count > 0)
            {
                AddPrefsMunicipios(munis);
            }

            // The summary shows the label of the chosen entry rather than its stored value. It is
            // set once here and then kept current by OnSharedPreferenceChanged.
            using (ListPreference listpref = FindPreference("pref_tipo_aviso") as ListPreference)
            {
                if (listpref != null)
                {
                    listpref.Summary = listpref.Entry;
                }
            }

            using (Preference leermas = FindPreference("pref_key_info_settings"))
            {
                // Tapping the info preference opens the notifications screen.
                leermas.PreferenceClick += (object sender, Preference.PreferenceClickEventArgs e) =>
                    {
                        Intent intent = new Intent(this, typeof(Ajustes.NotificacionesScreen));
                        this.StartActivity(intent);
                    };
            }
        }

        /// <summary>
        /// Builds one preference for each municipality, keyed pref_notif_&lt;ID&gt; (for example
        /// pref_notif_12), and adds them all to the notify-municipalities category.
        /// </summary>
        private void AddPrefsMunicipios(IList<Municipio> listaMunis)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            PreferenceCategory prefcat_notif = (PreferenceCategory)FindPreference("pref_key_notify_munis_settings");
            foreach (Municipio muni in listaMunis)
            {
                ListPreferenceMultiSelect multiSelectListPreference = new ListPreferenceMultiSelect(this);
                multiSelectListPreference.Key = "pref_notif_" + muni.ID;
                multiSelectListPreference.Title = muni.Poblacion + " " + muni.Provincia;
                multiSelectListPreference.DialogTitle = multiSelectListPreference.Title;

                // The stored value is a list of ids separated by '#'. For example, '#5#9#' splits
                // into '', '5', '9' and ''.
                string pref = Helpers.GetPrefNotif(this, muni.ID);
                List<string> entries = Resources.GetStringArray(Resource.Array.emergencias_entries).ToList();
                List<string> entriesValues = Resources.GetStringArray(Resource.Array.emergencias_entryValues).ToList();
                // Each positive numeric id that names an info item of this same municipality is
                // appended as an extra option, with the title as label and the id as value. Empty
                // ids, unparsable ids, zero ids and items of other municipalities are skipped.
                foreach (string val in pref.Split('#'))
                {
                    if (!string.IsNullOrEmpty(val))
                    {
                        int outVal = 0;
                        int.TryParse(val, out outVal);
                        if (outVal > 0)
                        {
                            var info = InfoManager.GetInfo(outVal);
                            if (info != null && info.MunicipioID == muni.ID)
                            {
                                entries.Add(info.Titulo);
                                entriesValues.Add(outVal.ToString());
                            }
                        }
                    }
                }

                multiSelectListPreference.SetEntries(entries.ToArray());
                multiSelectListPreference.SetEntryValues(entriesValues.ToArray());
                multiSelectListPreference.Value = pref;

                multiSelectListPreference.PreferenceChange += delegate(object sender, Preference.PreferenceChangeEventArgs e)
                {
                    // Marks a registration as pending before anything else. Commit writes
                    // synchronously.
                    var editorReg = prefs.Edit();
                    editorReg.PutString("pref_RegisterCGMPending", "1");
                    editorReg.Commit(); // ensure update immediately

                    var newValue = (string)e.NewValue;
                    // Read before the change is stored, so it still holds the old selection for
                    // the log line.
                    var oldValue = (sender as ListPreference).Value;
                    Helpers.WriteToDebug("Misarex", "PreferenceChange pref_notif_" + muni.ID + ":" + newValue);
                    Helpers.SavePrefNotif(muni.ID, newValue);
                    AppLogManager.AddLog("pref_notif_" + muni.ID + ":" + oldValue + " to " + newValue);
                    // Registration runs on a new thread, off the UI thread.
                    new Thread(new ThreadStart(() => Helpers.RegisterCGM(this))).Start();
                };

                prefcat_notif.AddPreference(multiSelectListPreference);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (_file.Exists()) _file.Delete();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Registering here and unregistering in OnPause means change callbacks arrive only
            // while the screen is in the foreground.
            PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
        }

        #region implementation

        protected override void OnPause()
        {
            base.OnPause();
            PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
        }
        #endregion

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            var pref = FindPreference(key);
            // Only the notice-type list reacts; changes to other keys are ignored.
            if (key.Equals("pref_tipo_aviso"))
            {
                ListPreference listPref = (ListPreference)pref;
                pref.Summary = listPref.Entry;
            }
        }
    }
}
