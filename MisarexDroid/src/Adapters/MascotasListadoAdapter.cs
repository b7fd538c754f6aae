/*
 * Shows pet infos as image tiles in a RecyclerView. Every position reports view type 0, so each
 * holder inflates the same row layout. Binding builds a server image URL sized to the column count
 * and loads it with Picasso. Row clicks pass from the holder's listener through OnClick to the
 * ItemClick event, carrying the layout position.
 */
using System;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Misarex.BL;
using Square.Picasso;
using Misarex.Core;

namespace Misarex.Droid.Adapters
{
	public class MascotasListadoAdapter : RecyclerView.Adapter
	{
		protected IList<Info> Infos;
		private int m_numcols;

		public MascotasListadoAdapter(int numCols, IList<Info> infos)
		{
			this.m_numcols = numCols;
			this.Infos = infos;

		}

		public override int ItemCount
		{
			get { return this.Infos.Count; }
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			
			var inflater = LayoutInflater.From(parent.Context);
			if (viewType == 0) {
				var itemView = inflater.Inflate(Resource.Layout.MascotaRowLayout, parent, false);
				return new MascotaItemViewHolder(itemView, OnClick);
			}

			return null;

		}

		void OnClick(int position)
		{
			// The event is only raised when something has subscribed.
			if (ItemClick != null) {
				ItemClick(this, position);
			}
		}

		// Replace the contents of a view (invoked by the layout manager)
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			Info item = this.Infos[position];
			var mascotaHolder = holder as MascotaItemViewHolder;
			if (mascotaHolder != null)
			{
				// One column gets images 300 dp wide and a 10 px right margin; otherwise images
				// are 145 dp wide with no right margin. With two columns, mw is dpToPx(145)
				// pixels.
				int maxWidth = this.m_numcols == 1 ? 300 : 145;
				int rightMargin = this.m_numcols == 1 ? 10 : 0;
				string url = Misarex.Core.Helpers.GetHost() + "/Images.ashx?id2=" + item.ID + "&v=" + item.VGallery + "&mw=" + Droid.Helpers.dpToPx(maxWidth);
				Picasso.With (holder.ItemView.Context).Load(url).Into(mascotaHolder.Imagen);

				mascotaHolder.Imagen.SetScaleType(ImageView.ScaleType.FitStart);

				LinearLayout.LayoutParams li = mascotaHolder.Imagen.LayoutParameters as LinearLayout.LayoutParams;
				// SetMargins takes pixels: 10 on the left and top, the computed right margin, and
				// 0 at the bottom.
				li.SetMargins(10,10,rightMargin,0);
				mascotaHolder.Imagen.LayoutParameters = li;
			}
		}

		public event EventHandler<int> ItemClick;

		private class MascotaItemViewHolder : RecyclerView.ViewHolder
		{

			public MascotaItemViewHolder(View itemView, Action<int> listener) : base(itemView)
			{
				Imagen = itemView.FindViewById<ImageView>(Resource.Id.ivMainMascota);
				// LayoutPosition is read when the click happens, so the index reflects any later
				// moves of the row.
				itemView.Click += (sender, e) => listener(base.LayoutPosition);
			}

			public ImageView Imagen { get; set; }
			public TextView Texto { get; set; }
		}

		public override int GetItemViewType(int position)
		{
			return 0;
		}
	}

}
