/*
 * Lists the items that FavoritosListAdapter gives for one MunicipioID and, on a tap, opens the
 * detail screen that matches the item's TipoInfo. OnCreate reads MunicipioID from the Intent and
 * wires the list and back button. OnResume then builds the adapter from that ID. The scroll
 * position moves through mListState: OnSaveInstanceState saves it, OnRestoreInstanceState reads it
 * back, and OnResume applies it once after the new adapter is set.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Misarex.BL.Managers;
using Misarex.BL;
using Misarex.Droid.Adapters;
using Misarex.Droid.Screens;


namespace Misarex.Droid.Screens
{
	[Activity (Label = "FavoritosScreen", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]			
	public class FavoritosScreen : BaseScreen
	{
		protected FavoritosListAdapter AdInfoList;
		protected ListView InfoListView = null;

		/// <summary>
		/// Set to -1 when the Intent has no "MunicipioID" extra, and passed to the adapter as it
		/// is.
		/// </summary>
		protected int MunicipioID;

		// Variables para salvar y cargar posición de lista
		private const String LIST_STATE = "listState";
		private IParcelable mListState = null;

		protected override void OnRestoreInstanceState (Bundle savedInstanceState) 
		{
			base.OnRestoreInstanceState (savedInstanceState);
			// This runs after OnCreate and before OnResume, so the state read here is ready when
			// OnResume applies it; the "as" cast leaves it null when the bundle holds no list
			// state.
			mListState = savedInstanceState.GetParcelable(LIST_STATE) as IParcelable;
		}

		protected override void OnSaveInstanceState (Bundle outState) 
		{
			base.OnSaveInstanceState (outState);
			// InfoListView comes from FindViewById in OnCreate and is used here without a null
			// check.
			mListState = InfoListView.OnSaveInstanceState();
			outState.PutParcelable(LIST_STATE, mListState);
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			this.MunicipioID = this.Intent.GetIntExtra("MunicipioID", -1);

			SetContentView(Resource.Layout.FavoritosScreen);

			InfoListView = this.FindViewById<ListView>(Resource.Id.listaFavorito);
			InfoListView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e)
			{	Info info = AdInfoList[e.Position];
				Intent infoscreen = null;
				// Each kind (Info.TipoInfo) opens its own detail screen.
				switch (info.TipoInfo)
				{
					case Misarex.Constants.IdCatMisarex:
						infoscreen = new Intent(this, typeof (MisarexInfoDetail));
						break;
					case Misarex.Constants.IdCatAgenda:
						infoscreen = new Intent(this, typeof (AgendaInfoDetail));
						break;
					case Misarex.Constants.IdCatNoticias:
						infoscreen = new Intent(this, typeof (NoticiasInfoDetail));
						break;
					case Misarex.Constants.IdCatEmpleo:
						infoscreen = new Intent(this, typeof (EmpleoInfoDetail));
						break;
					case Misarex.Constants.IdCatVivienda:
						infoscreen = new Intent(this, typeof (ViviendaInfoDetail));
						break;
					case Misarex.Constants.IdCatRutas:
						infoscreen = new Intent(this, typeof (RutasInfoDetail));
						break;
					case Misarex.Constants.IdCatAsociaciones:
						infoscreen = new Intent(this, typeof (AsociacionesInfoDetail));
						break;
					case Misarex.Constants.IdCatGuiaComercial:
						infoscreen = new Intent(this, typeof (ComerciosInfoDetail));
						break;

					default:
						// An unknown type stops in the debugger only; infoscreen stays null and
						// the click does nothing.
						System.Diagnostics.Debugger.Break();
						break;
				}

				if (infoscreen == null)
				{
					return;
				}

				// The detail screen gets the item's own MunicipioID rather than this screen's.
				// RutasInfoDetail reads "InfoID" back and goes back at once if no Info matches it.
				infoscreen.PutExtra("MunicipioID", info.MunicipioID);
				infoscreen.PutExtra("InfoID", info.ID);
				StartActivity(infoscreen);
			};

            Button btnAtras = this.FindViewById<Button>(Resource.Id.btnAtras);
            btnAtras.Click += delegate
            {
                this.OnBackPressed();
            };

            Typefaces.Set(btnAtras, TF.BebasNeue);

			ConfigCabecera(this.LocalClassName);
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// A new adapter is made on every resume so favourites removed on a detail screen drop
			// out when coming back.
			AdInfoList = new FavoritosListAdapter(this, MunicipioID);
			InfoListView.Adapter = AdInfoList;
				// restaurar posición de lista
				if(mListState != null)
				{
						InfoListView.OnRestoreInstanceState(mListState);
						// Cleared so a later resume with no newly saved state keeps the current
						// scroll instead of jumping back.
						mListState = null;
				}
		}

	}
}
