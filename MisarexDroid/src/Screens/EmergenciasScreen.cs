/*
 * Shows the emergency contacts of the app's current municipality as tappable phone or email links,
 * and leaves the screen when no municipality is found. Contacts come from the municipality's
 * InfoTels string when it is set, and otherwise from its separate phone fields. Either way, each
 * contact goes through AddViews, which appends a divider and an HTML link line built by GetLine.
 */
using Android.Preferences;
using Android.Widget;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Text;
using Android.Text.Method;
using Android.Graphics;
using Android.Content;
using Android.Util;

using Misarex.BL;
using Misarex.BL.Managers;
using System;

namespace Misarex.Droid.Screens
{
    [Activity(Theme = "@android:style/Theme.NoTitleBar", Label = "EmergenciasScreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EmergenciasScreen : BaseScreen
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.emergencias_screen);

            Municipio muni = null;
            int munid = ((MisarexApp)Application).CodigoMuni;
            // A negative code skips the lookup, so the screen treats it like an unknown
            // municipality.
            if (munid >= 0)
            {
                muni = MunicipiosManager.GetMunicipio(munid, false);
            }
            if (muni == null)
            {
                // The return stops the rest of the setup, all of which needs muni.
                OnBackPressed();
                return;
            }

            // Get our button from the layout resource,
            // and attach an event to it
            Button btnBack = FindViewById<Button>(Resource.Id.btnBack);
            btnBack.Click += delegate { OnBackPressed(); };
            Typefaces.Set(btnBack, TF.BebasNeue);

            TextView txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            Typefaces.Set(txtTitle, TF.Segoe);

            LinearLayout llTels = FindViewById<LinearLayout>(Resource.Id.layoutNotif);
            // InfoTels takes precedence. The individual phone fields are read only when it is null
            // or empty.
            if (string.IsNullOrEmpty(muni.InfoTels))
            {
                BuildOldInfoTels(muni, llTels);
            }
            else
            {
                BuildInfoTels(muni.InfoTels, llTels);
            }
            ConfigCabecera(LocalClassName);
        }


        /// <summary>
        /// InfoTels holds 'name:value' pairs separated by ';'. For example, 'Policía:092;Bomberos:'
        /// yields only the Policía line, because entries without a value are skipped. A value is
        /// cut at its first colon.
        /// </summary>
        private static void BuildInfoTels(string infoTels, LinearLayout llTels)
        {
            var entradas = infoTels.Split(';');
            foreach (var entrada in entradas)
            {
                var data = entrada.Split(':');
                if (data.Length > 1 && !string.IsNullOrEmpty(data[1]))
                {
                    AddViews(llTels, data[0], data[1]);
                }
            }
        }

        private static void AddViews(LinearLayout llTels, string nombre, string valor)
        {
            // Each contact is preceded by a divider view 20 pixels high, so the list starts with a
            // divider.
            View v = new View(llTels.Context);
            v.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 20);
            v.Background = llTels.Context.Resources.GetDrawable(Resource.Drawable.divider);
            llTels.AddView(v);

            TextView texto = new TextView(llTels.Context);
            texto.TextFormatted = Html.FromHtml(GetLine(nombre, valor));
            // LinkMovementMethod makes the anchor in the HTML clickable and hands its tel: or
            // mailto: URI to the system.
            texto.MovementMethod = LinkMovementMethod.Instance;
            texto.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            texto.SetTextSize(ComplexUnitType.Sp, 20);
            texto.SetPadding(20, 40, 20, 40);
            texto.SetTextColor(Color.Gray);
            texto.SetLinkTextColor(Color.DarkGray);

            llTels.AddView(texto);
        }

        /// <summary>
        /// Adds contacts in a fixed order with fixed labels, and omits empty fields.
        /// </summary>
        private static void BuildOldInfoTels(Municipio muni, LinearLayout llTels)
        {
            if (!string.IsNullOrEmpty(muni.TelAmbulancia))
            {
                AddViews(llTels, "Ambulancia", muni.TelAmbulancia);
            }
            if (!string.IsNullOrEmpty(muni.TelEmergencias))
            {
                AddViews(llTels, "Emergencias", muni.TelEmergencias);
            }
            if (!string.IsNullOrEmpty(muni.TelForestales))
            {
                AddViews(llTels, "Forestales", muni.TelForestales);
            }
            if (!string.IsNullOrEmpty(muni.TelGuardiaCivil))
            {
                AddViews(llTels, "Guardia Civil", muni.TelGuardiaCivil);
            }
            if (!string.IsNullOrEmpty(muni.TelPolicia))
            {
                AddViews(llTels, "Policía", muni.TelPolicia);
            }
            if (!string.IsNullOrEmpty(muni.TelBomberos))
            {
                AddViews(llTels, "Bomberos", muni.TelBomberos);
            }
        }

        /// <summary>
        /// Any value containing '@' becomes a mailto: link, and every other value a tel: link. For
        /// example, ('Policía', '092') gives 'Policía: &amp;nbsp; &lt;a
        /// href="tel:092"&gt;&lt;b&gt;092&lt;/b&gt;&lt;/a&gt;'.
        /// </summary>
        private static string GetLine(string nombre, string valor)
        {
            string linkType = "tel:";
            if (valor.Contains("@"))
            {
                linkType = "mailto:";
            }
            return nombre + ": &nbsp; <a href=\"" + linkType + valor + "\"><b>" + valor + "</b></a>";
        }
    }
}
