using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Core;
using Android.Views;

namespace Misarex.Droid.Screens
{
	[Activity(Label = "EquipoGobierno", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]			
	public class EquipoGobiernoScreen : BaseScreen
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.EquipoGobiernoScreen);
			Municipio municipio = null;

			int munId = Intent.GetIntExtra("MunicipioID", -1);
			if (munId >= 0)
			{
				municipio = MunicipiosManager.GetMunicipio(munId, false);
			}
			if (municipio == null) { OnBackPressed(); return; }
			
			View page = (View)FindViewById<Button>(Resource.Id.btnBack);
			page.Click += (object sender, EventArgs e) => 
			{
				OnBackPressed();
			};
			
			Typefaces.Set(page, TF.BebasNeue);

			Typefaces.Set(FindViewById<TextView>(Resource.Id.labelDescripcion), TF.Segoe);
			
			TextView textView2 = FindViewById<TextView>(Resource.Id.textView2);
			Typefaces.Set(textView2, TF.SegoeLight);
			textView2.SetText(municipio.EquipoGobierno, TextView.BufferType.Normal);
				
			ConfigCabecera(LocalClassName);
		}
	}
}
