/*
 * Consent screen that lets the user in only after both the privacy and terms checkboxes are
 * ticked. Saving records the acceptance under the "TOS" key in the default shared preferences,
 * then opens InicioScreen and finishes itself; the two text links open the documents in an
 * external viewer.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace Misarex.Droid.Screens.Lopd
{
    [Activity(Label = "LopdScreen", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
    class LopdScreen : BaseScreen
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LopdScreenLayout);

			var btnLinkToS = FindViewById<TextView>(Resource.Id.lnkTos);
			btnLinkToS.Click += LinkToS_Click;

			var btnLinkPrivacy = FindViewById<TextView>(Resource.Id.lnkPrivacy);
			btnLinkPrivacy.Click += LinkPrivacy_Click;

			var btnSave = FindViewById<Button>(Resource.Id.btnSave);
			btnSave.Click += BtnSave_Click;

		}

		private void BtnSave_Click(object sender, System.EventArgs e)
		{
			var chkPrivacy = FindViewById<CheckBox>(Resource.Id.chkLopd);
			var chkTos = FindViewById<CheckBox>(Resource.Id.chkTos);
		
			// Either box left unticked shows a warning and stops here, so nothing is saved.
			if (!chkPrivacy.Checked || !chkTos.Checked)
			{
				Helpers.Alert(this, "Aceptar los Términos", "Si no acepta los términos y condiciones y la declaración de privacidad no puede usar la aplicación");
				return;
			}

			ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this);
			ISharedPreferencesEditor editor = prefs.Edit();
			editor.PutBoolean("TOS", true);
			// Commit writes synchronously, so the flag is stored before the next screen starts.
			editor.Commit();

			Helpers.WriteToDebug("Misarex", "CloseSplash iniciamos InicioScreen");
			StartActivity(typeof(InicioScreen));
			// Finishing removes the consent screen from the back stack, so back from InicioScreen
			// doesn't return here.
			Finish();
		}

		private void LinkPrivacy_Click(object sender, System.EventArgs e)
		{
			var uri = Android.Net.Uri.Parse("http://www.municipal-notices.example/privacy");
			var intent = new Intent(Intent.ActionView, uri);
			StartActivity(intent);
		}

		private void LinkToS_Click(object sender, System.EventArgs e)
		{
			var uri = Android.Net.Uri.Parse("http://www.municipal-notices.example/tos");
			var intent = new Intent(Intent.ActionView, uri);
			StartActivity(intent);
		}
	}
}
