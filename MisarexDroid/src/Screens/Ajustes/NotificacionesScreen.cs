/*
 * Screen that warns when the app is subject to battery optimization and opens the system
 * battery-optimization list from its permissions button.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Misarex.Droid.Clases;
using System;
namespace Misarex.Droid.Screens.Ajustes
{
	[Activity(Label = "NotificacionesScreen", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	class NotificacionesScreen : BaseScreen
    {

		BatteryImplementation BatteryOptimizationSetting;
		Button cmdPermisos;
		Button cmdWeb;
		TextView txtBateria;
		public NotificacionesScreen()
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.NotificacionesScreenLayout);

			// Created with this activity so StartSetting has a context to launch the settings
			// screen from.
			BatteryOptimizationSetting = new BatteryImplementation(this);

			cmdPermisos = FindViewById<Button>(Resource.Id.cmdPermisos);
			cmdPermisos.Click += CmdPermisos_Click;

			cmdWeb = FindViewById<Button>(Resource.Id.cmdWeb);
			cmdWeb.Click += CmdWeb_Click;

			txtBateria = FindViewById<TextView>(Resource.Id.txtBateria);

            // The restriction text replaces the layout's text only when the app isn't exempt, and
            // the check runs once per OnCreate.
            if (!BatteryOptimizationSetting.IsIgnoringBatteryOptimizations())
            {
				txtBateria.SetText("Uso de batería restringido", TextView.BufferType.Normal);
			}
        }

		private void CmdWeb_Click(object sender, System.EventArgs e)
        {
        }

		private void CmdPermisos_Click(object sender, System.EventArgs e)
        {
			// The user changes the exemption in the opened settings list.
			BatteryOptimizationSetting.StartSetting();
		}

    }
}
