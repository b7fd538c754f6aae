/*
 * Shows a municipality's welcome screen: its welcome text and, when the municipality has a
 * versioned welcome image, that image, with buttons to go back and to open EquipoGobiernoScreen.
 * The municipality comes from the MunicipioID extra; if it is missing or not found, the screen
 * leaves at once. Picasso loads the image at screen width, and only once loading succeeds does the
 * image become visible and tappable, opening ImageZoom with the full-size URL kept in the view's
 * Tag.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System;
using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.Core;
using Misarex.Droid.Clases;
using Square.Picasso;
using Android.Util;
using Android.Content;
using Android.Views;

namespace Misarex.Droid.Screens
{
	[Activity(Label = "SaludaAlcalde", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar")]			
	public class SaludaAlcaldeScreen : BaseScreen
	{
		protected override void OnCreate(Bundle bundle)
		{
			Helpers.WriteToDebug("Misarex", "SaludaAlcaldeScreen OnCreate");
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.SaludaAlcaldeScreen);
			Municipio municipio = null;

			int munId = Intent.GetIntExtra("MunicipioID", -1);
			// A missing extra (-1) or any negative id skips the lookup and leaves municipio null.
			if (munId >= 0)
			{
				municipio = MunicipiosManager.GetMunicipio(munId, false);
			}
			// Returning here matters because everything below reads municipio.
			if (municipio == null) { OnBackPressed(); return; }
			
			var btnBack = FindViewById<Button>(Resource.Id.btnBack);
			btnBack.Click += (object sender, EventArgs e) => 
			{
				OnBackPressed();
			};
			
			Typefaces.Set(btnBack, TF.BebasNeue);
			
			View btnEquipoGob = FindViewById<Button>(Resource.Id.btnEquipoGob);
			btnEquipoGob.Click += (object sender, EventArgs e) =>
			{
				Intent intent = new Intent(this, typeof(EquipoGobiernoScreen));
				// The government-team screen gets the app's current CodigoMuni, not munId from
				// this intent, so the two can differ.
				intent.PutExtra("MunicipioID", ((MisarexApp)Application).CodigoMuni);
				this.StartActivity(intent);
			};
			
			Typefaces.Set(btnEquipoGob, TF.BebasNeue);
			
			ImageView imgViewUnica = FindViewById<ImageView>(Resource.Id.imagen_fiesta);
			
			// VImgBienvenida goes into the URL as v, so a new version gives a new address; zero or
			// less means there is no image.
			if(municipio.VImgBienvenida > 0){
				// The displayed copy asks the server for the screen width in pixels (w); uriZoom
				// leaves w out for ImageZoom.
				string thumb = Core.Helpers.GetHost() + "/Images.ashx?id3=" + munId + "&im=bienvenida.jpg&v=" + municipio.VImgBienvenida + "&w=" + Resources.DisplayMetrics.WidthPixels;
				string uriZoom = Core.Helpers.GetHost() + "/Images.ashx?id3=" + munId + "&im=bienvenida.jpg&v=" + municipio.VImgBienvenida;

				// The failure callback is empty, so on a failed load the view keeps its layout
				// visibility and gets no click handler.
				Picasso.With(this).Load(thumb).Into(imgViewUnica, new ImageLoadCallback(() => {
				     imgViewUnica.Visibility = ViewStates.Visible;
				     imgViewUnica.Tag = uriZoom;
				     imgViewUnica.Click += OnImageClick;
				}, () => {
				}));
			}
			else
			{
				imgViewUnica.Visibility = ViewStates.Gone;
			}

			Typefaces.Set(FindViewById<TextView>(Resource.Id.labelDescripcion), TF.Segoe);
			
			TextView textView2 = FindViewById<TextView>(Resource.Id.textView2);
			Typefaces.Set(textView2, TF.SegoeLight);
			textView2.SetText(municipio.Bienvenida, TextView.BufferType.Normal);
				
			ConfigCabecera(LocalClassName);
		}
		
		public void OnImageClick(object sender, EventArgs e)
		{
			ImageView imView = (ImageView)sender;
			Intent zoomImage = new Intent(this, typeof(ImageZoom));
			// Tag holds the full-size URL set in the load callback.
			zoomImage.PutExtra("img", imView.Tag.ToString());
			StartActivity(zoomImage);
		}
	}
}
