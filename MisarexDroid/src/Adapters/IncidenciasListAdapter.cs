/*
 * Lists the user's incidents fetched from the server. The constructor only stores normalised
 * credentials. FillAdapterAsync must complete before the adapter is read, because infos stays null
 * until then. Each row shows the date, the town plus the title, and the state in upper case on a
 * background chosen per state.
 */
using System.Threading.Tasks;
using Android.Widget;
using Misarex.BL;
using Misarex.SAL;
using Android.Views;
using Android.Content;
using Android.App;
using System.Collections.Generic;

namespace Misarex.Droid.Adapters
{
	public class IncidenciasListAdapter : BaseAdapter<Incidencia>
	{

		protected Activity context = null;
		protected IList<Incidencia> infos = null;
		private string email = "";
		private string pass = "";

		//Contruye la lista vacia
		public IncidenciasListAdapter(Activity context, string email, string pass)
		{
			this.context = context;
			// The email is trimmed and lower-cased, while the password is only trimmed. A null
			// argument throws NullReferenceException here.
			this.email = email.Trim().ToLower();
			this.pass = pass.Trim();
		}

		//Llena la lista asincronamente
		public async Task<ListadoIncidResult> FillAdapterAsync() {

			//Carga la info del servidor
			ListadoIncidResult result = await QueryServer.ListadoIncid(this.email, this.pass, 20000);
			// Replaces the whole list with the server result, which is also returned so the caller
			// can inspect it.
			this.infos = result.incidencias;
			return result;

		}

		#region implemented abstract members of BaseAdapter

		public override Incidencia this[int index] {
			get {
				return this.infos[index];
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count {
			get{ return this.infos.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			Incidencia info = this.infos [position];
			
			View view = convertView;
			if (view == null) { // no view to re-use, create new
				view = context.LayoutInflater.Inflate (Resource.Layout.IncidenciasListItem, null);
			}
			TextView txtFecha = view.FindViewById<TextView> (Resource.Id.incidenciaFecha);
			TextView txtTitulo = view.FindViewById<TextView> (Resource.Id.incidenciaTitulo);
			TextView txtEstado = view.FindViewById<TextView> (Resource.Id.incidenciaEstado);

			// dd/MM/yyyy keeps leading zeros on both day and month.
			txtFecha.SetText (info.fecha.ToString ("dd/MM/yyyy"), TextView.BufferType.Normal);
			txtTitulo.SetText (info.municipio +  " " + info.titulo, TextView.BufferType.Normal);
			txtEstado.SetText (info.estado.ToUpper(), TextView.BufferType.Normal);

			// Matching ignores case because of ToUpper. Any other state leaves the view's
			// background unchanged.
			switch (info.estado.ToUpper ()) {
				case "RECIBIDA":
					txtEstado.Background = context.Resources.GetDrawable(Resource.Drawable.Incid_estado_recib);
					break;
				case "EN CURSO":
					txtEstado.Background = context.Resources.GetDrawable(Resource.Drawable.Incid_estado_ecurso);
					break;
				case "CERRADA":
					txtEstado.Background = context.Resources.GetDrawable(Resource.Drawable.Incid_estado_cerr);
					break;
			}

			Typefaces.Set (txtTitulo, TF.Segoe);

			return view;
		}

		#endregion


	}
}
