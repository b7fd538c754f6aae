using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
#if !__MonoCS__ || ANDROID
using Android.Preferences;
#endif

using Misarex.BL;
using Misarex.BL.Managers;
using Misarex.SAL;
using System.Diagnostics;
using System.Threading;

namespace Misarex.Droid.Screens 
{
	[Activity(
		Label = "@string/ApplicationName", 
		Theme = "@android:style/Theme.NoTitleBar",
		Icon = "@drawable/icon",
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, 
		AlwaysRetainTaskState = true,
		LaunchMode = Android.Content.PM.LaunchMode.SingleTop ,
		MainLauncher = true,
		NoHistory = true)]
	public class SplashScreen : Android.App.Activity
	{
		private const string TAG = "soporte@correo.example";
		private Stopwatch sw = null;

		protected override void OnCreate(Bundle savedInstanceState) 
		{
			base.OnCreate (savedInstanceState);  	
            SetContentView(Resource.Layout.splashscreen);

            Animation fadein = AnimationUtils.LoadAnimation (this, Misarex.Droid.Resource.Animation.fadein);
            Animation fadeout = AnimationUtils.LoadAnimation (this, Misarex.Droid.Resource.Animation.fadeout);
            
			//set splash opening image as top.
			FrameLayout splashimage = FindViewById<FrameLayout>(Resource.Id.splashimage);

			DisplayMetrics dm = this.Resources.DisplayMetrics;
			splashimage.SetPadding(0, dm.WidthPixels / 3, 0, 0);

			sw = new System.Diagnostics.Stopwatch ();
			sw.Start ();

            PreferenceManager.SetDefaultValues(this, Misarex.Droid.Resource.Xml.preferences, false);

			new Thread (new ThreadStart (() => {

				// Preguntamos si la BD esta creada
				bool hasSeedData = false;
				try
				{
					hasSeedData = UpdateManager.HasDataAlready;
				}
				catch (Exception ex)
				{
					AppLogManager.AddLog("SPLASH HSD Ex " + ex.Message + "\n" + ex.StackTrace);
				}

				int storedAppVersion = PreferenceManager.GetDefaultSharedPreferences (this).GetInt("SEEDDATA_APP_VERSION", Int32.MinValue);
				int currentAppVersion = Helpers.GetAppVersion (this);

				try
				{
					Helpers.LogNetworkConnection (this, "SPLASH");
				}
				catch (Exception ex)
				{
					AppLogManager.AddLog("SPLASH LNC Ex " + ex.Message + "\n" + ex.StackTrace);
				}

				if (!hasSeedData || storedAppVersion != currentAppVersion) 
				{
					// Reseteamos el valor de lastUpdParams para que la primera update pida los parámetros de servidor.
					ParametrosManager.UpdateParametro("lastUpdParams", "00010101000000");

					RunOnUiThread (() =>
						{
							new Handler ().PostDelayed (() =>
								{
									TextView txtMensaje = FindViewById<TextView>(Resource.Id.splashMensaje);

									if (txtMensaje != null)
									{
										Typefaces.Set (txtMensaje, TF.Segoe);

										if (!hasSeedData)
										{
											txtMensaje.SetText ("Inicializando datos.\nUn momento, por favor...", TextView.BufferType.Normal);
										}
										else
										{
											txtMensaje.SetText ("Actualizando nueva versión " + Helpers.GetVersionName(this) + ".\nEspere un momento, por favor...", TextView.BufferType.Normal);
										}


	                                    fadein.AnimationEnd += new System.EventHandler<Animation.AnimationEndEventArgs>((object sender, Animation.AnimationEndEventArgs e) => 
	                                    {
	                                        fadeout.Duration = 1500;
	                                        txtMensaje.StartAnimation(fadeout);
	                                    });

	                                    fadeout.AnimationEnd += new System.EventHandler<Animation.AnimationEndEventArgs>((object sender, Animation.AnimationEndEventArgs e) => 
	                                    {
	                                        fadein.Duration = 500;
	                                        txtMensaje.StartAnimation(fadein);
	                                    });

	                                    txtMensaje.StartAnimation(fadein);
									}
								}, 5000);
						});                    	
					
					if (!hasSeedData)
					{
						ParametrosManager.UpdateParametro("GUIASOC_UPDATED", "1");
					}

					ArranqueInicial_SeedData ();
				} 
				else 
				{
					ArranqueInicial_Paso2 ();	
				}

			})).Start ();
		}

		public override void OnWindowFocusChanged(bool hasFocus)
		{
			if (hasFocus)
			{
				AnimationDrawable splashImage = (AnimationDrawable)FindViewById<ImageView>(Resource.Id.imgAnimSplash).Drawable;
				splashImage.Start ();
			}
		}

		#region ciclo de vida

		protected override void OnResume ()
		{
			base.OnResume ();

			Helpers.WriteToDebug ("Misarex", "Splash OnResume");

			UpdateManager.UpdateFinished += new EventHandler(HandleFinishedUpdate);       
		}

		private void CloseSplash()
		{
			if (sw != null && sw.IsRunning) 
			{
				// miramos si han pasado al menos 3 segundos.
				sw.Stop ();

				int tiempo = 3000 - (int)sw.ElapsedMilliseconds;
				if (tiempo > 0) 
				{
					Helpers.WriteToDebug ("Misarex", "CloseSplash esperamos " + tiempo.ToString () + " milisegundos");
					System.Threading.Thread.Sleep (tiempo);
				}
			}

			ISharedPreferences pm = PreferenceManager.GetDefaultSharedPreferences(this);
			if (pm.Contains("TOS"))
			{
				if (pm.GetBoolean("TOS", false))
				{
					Helpers.WriteToDebug ("Misarex", "CloseSplash iniciamos InicioScreen");
					this.StartActivity(typeof(InicioScreen));
				}
				else
				{
					Helpers.WriteToDebug ("Misarex", "CloseSplash iniciamos Lopd");
					this.StartActivity(typeof(Lopd.LopdScreen));
				}
			}
			else
			{
				Helpers.WriteToDebug ("Misarex", "CloseSplash iniciamos Lopd");
				this.StartActivity(typeof(Lopd.LopdScreen));
			}
		}

		protected override void OnPause()
		{		
			UpdateManager.UpdateFinished -= new EventHandler(HandleFinishedUpdate);              
			base.OnPause();            
		}
		
		#endregion

		#region Seed Data

		private void ArranqueInicial_SeedData()
		{
			// Abrimos el fichero XML con los datos iniciales
			var file = Assets.Open("SeedData.xml");
			System.Text.StringBuilder builder = new System.Text.StringBuilder ();
			using (var streamReader = new System.IO.StreamReader (file))
			{
				char[] chars = null;

				while (streamReader.Peek () >= 0) 
				{
					chars = new char[4096];
					int leidos = streamReader.Read (chars, 0, chars.Length);
					builder.Append(chars, 0, leidos);
				}
			}

			UpdateManager.UpdateFromFile (builder.ToString());			
		}

		#endregion

		#region UpdateManager event handler

		private void HandleFinishedUpdate(object sender, EventArgs ea)
		{
			UpdateFinishedEventArgs args = ea as UpdateFinishedEventArgs;
			if (args != null)
			{                                		
				// Si es el SeedData, continuamos con el flujo
				if (args.UpdateType == UpdateType.Initialization)
				{
					ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences (this).Edit();
					int appVersion = Helpers.GetAppVersion (this);
					editor.PutInt("SEEDDATA_APP_VERSION", appVersion);
					editor.Commit();

					if (MunicipiosManager.HayMunicipios() && Helpers.HayInternet (this))
					{						
						UpdateDatosInBackground ();
					}

					new Thread (new ThreadStart (ArranqueInicial_Paso2)).Start ();
				}
				else if (args.UpdateSource == "SplashScreen" && args.UpdateType == UpdateType.FullData)
				{
					Helpers.HandleFinishedUpdate_ServerData(this, args, (MisarexApp)Application);
					
					CloseSplash ();
				}
			}
		}
		
		private static void UpdateDatosInBackground() 
		{
			new Thread (new ThreadStart (() => 
			        	{
                    		UpdateManager.RefreshDataFromServer(0, Misarex.Constants.TimeoutOnline, true, "AfterSeedData", (UpdateFinishedEventArgs arg) => 
			            	{                                		
			            	});

			        	})).Start ();
		}
		
		private async void ArranqueInicial_Paso2()
		{
			Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso2");
			bool hayMasMunis = MunicipiosManager.HayMunicipios();
			bool hayInet = Helpers.HayInternet (this);

			if (hayMasMunis && ParametrosManager.GetParametro_AndroidUpdOnBoot() == "1")
			{
				// No queremos actualizar en boot
				Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso2b Hay munis, no actualizamos en boot");
				new Thread (new ThreadStart (() => 
				        	{
								Helpers.RegisterCGM(this);

				        	})).Start ();

				CargarUltimoMunicipioYCloseSplash();
			}
			else
			{
				// Es la primera vez que se ejecuta la App o no se quiere actualizar el boot. Miramos si hay conexion
				if (hayInet)
				{                                            
					Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso2 Inicio Ping");
					if (await QueryServer.Ping (Misarex.Constants.TimeoutPing)) 
					{
						Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso2 Ping OK");
	                    new Thread(new ThreadStart(() =>
	                    	{
                                ArranqueInicial_Paso2b(true, hayMasMunis);
                            })).Start();		
					} 
					else 
					{
						// No responde el servidor, vamos por misarex					
						Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso2 Ping Timeout");
                    	new Thread(new ThreadStart(() =>
                    		{
								ArranqueInicial_Paso2b(false, hayMasMunis);
                            })).Start();
					}	
				}
				else
				{
					ArranqueInicial_Paso2b(false, hayMasMunis);
				}
			}
		}		

		private void ArranqueInicial_Paso2b(bool hayInet, bool hayMasMunis)
		{
			Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso2b");

			if (hayInet) 
			{
				((MisarexApp)Application).CodigoPostalGPS = -1;
				((MisarexApp)Application).LastCodigoPostalGPS = -1;
			}
			else
			{
				Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso2b NO HAY INET");
			}
			
			// Miramos si el cpostal del GPS esta en bbdd
			int cPostal = ((MisarexApp)Application).CodigoPostalGPS;
			if (cPostal <= 0 || !hayInet) 
			{
				// Si no hay conexión a Internet o no se puede determinar la localidad, utilizamos el primer municipio.
				new Thread(new ThreadStart(() =>
					{
						ArranqueInicial_Paso3(0, false, true);
					})).Start();	
			}
			else 
			{
				Helpers.WriteToDebug("Misarex", "   primer codigo postal = " + cPostal + ", consultamos BD");
				Municipio muni = MunicipiosManager.GetMunicipioPorCodigoPostal(cPostal, false);
				if (muni != null)
				{
					// el cpostal esta en bbdd
					Helpers.WriteToDebug("Misarex", "   existe " + muni.Poblacion + ", fin splash.");
					((MisarexApp)Application).SetMuniValues(muni.ID, muni.Poblacion, muni.Provincia);

					new Thread(new ThreadStart(() =>
						{
							ArranqueInicial_Paso3(0, false, true);
						})).Start();	
				}
				else
				{
					// el cpostal no esta en bbdd, miramos si esta en guiasoc para agregarlo, solo si hay mas municipios
					Helpers.WriteToDebug("Misarex", "   no existe, consultamos municipios.example.");
					if (hayMasMunis)
					{
						QueryServer.ExisteCP (cPostal, Misarex.Constants.TimeoutOnline, (ExisteCPResult result) =>
						{	
							if (result.Success)
							{
								// The answer comes off the UI thread, where the dialog is shown.
								RunOnUiThread(() => new AlertDialog.Builder(this)
									.SetTitle ("Nuevo municipio detectado")
									.SetMessage ("Detectado municipio " + result.Poblacion + "\n¿Desea agregarlo a su lista?")
									.SetPositiveButton ("Si", (object sender, DialogClickEventArgs args) =>
										{
											// Agregamos el municipio
											new Thread(new ThreadStart(() =>
												{
													ArranqueInicial_Paso3(cPostal, true, false);
												})).Start();					
										})
									.SetNegativeButton ("No", (object sender, DialogClickEventArgs args) =>
										{
											// Ejecutamos el proceso sin agregar nada
											new Thread(new ThreadStart(() =>
												{
													ArranqueInicial_Paso3(0, false, true);
												})).Start();		
										})		
									.Show());
							}
							else
							{
								string msg = Resources.GetString (Misarex.Droid.Resource.String.ErrorRefreshingData);
								if (!String.IsNullOrEmpty (result.MsgError)) {
									msg += " (#45) " + result.MsgError;
								}
								AppLogManager.AddLog("SPLASH ExisteCP " + msg);
								
								new Thread(new ThreadStart(() =>
									{
										ArranqueInicial_Paso3(0, false, true);
									})).Start();		
							}								
						});	
					}
					else
					{
						// el cpostal no esta en bbdd ni en guiasoc, seguimos el flujo normal
						new Thread(new ThreadStart(() =>
							{
								ArranqueInicial_Paso3(cPostal, false, false);
							})).Start();	
					}
				}
			}
		}

		private void ArranqueInicial_Paso3(int cpostal, bool showMensaje, bool checkEarliestUpdate)
		{									
			Helpers.WriteToDebug("Misarex", "ArranqueInicial_Paso3");

			bool hayInet = Helpers.HayInternet (this);
			ISharedPreferences pm = PreferenceManager.GetDefaultSharedPreferences(this);
			string earliestUpdate = pm.GetString("EarliestUpdate", "");

			DateTime earliestUDT = DateTime.MinValue;

			checkEarliestUpdate = false;

				UpdateManager.RefreshDataFromServer(cpostal, Misarex.Constants.TimeoutOnline, showMensaje, "SplashScreen", (UpdateFinishedEventArgs arg) => 
			    	{                                		
					});
		}
		
		private void CargarUltimoMunicipioYCloseSplash()
		{
			Helpers.WriteToDebug("Misarex", "CargarUltimoMunicipio");

			int lastMuni = Convert.ToInt32(ParametrosManager.GetParametro_LastMuni("-1"));	
			Helpers.WriteToDebug("Misarex", "   lastMuni=" + lastMuni);

			if (lastMuni >= 0)
			{
				Municipio m = MunicipiosManager.GetMunicipio(lastMuni, false);
				if (m != null)
				{
					Helpers.WriteToDebug("Misarex", "   Existe ultimo municipio consultado: " + m.Poblacion);
					((MisarexApp)Application).SetMuniValues(m.ID, m.Poblacion, m.Provincia);
				}
				else
				{
					Helpers.WriteToDebug("Misarex", "   No Existe ultimo municipio consultado.");
					lastMuni = -1;
				}
			}

			if (lastMuni < 0)
			{
				Municipio m = MunicipiosManager.GetMunicipios().FirstOrDefault();
				if (m != null)
				{
					Helpers.WriteToDebug("Misarex", "   Existe primer municipio: " + m.Poblacion);
					((MisarexApp)Application).SetMuniValues(m.ID, m.Poblacion, m.Provincia);
				}
				else
				{
					Helpers.WriteToDebug("Misarex", "   No Existe ningun municipio, establecemos LastCodigoPostalGPS=-1 y MuniValues=0,'Su Municipio',''");
					((MisarexApp)Application).LastCodigoPostalGPS = -1;
					((MisarexApp)Application).SetMuniValues(0, "Su Municipio", "");
				}
			}

			UpdateDatosInBackground ();
			CloseSplash ();
		}

		#endregion
	}
}
