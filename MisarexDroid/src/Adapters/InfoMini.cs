/*
 * Holds a flat, settable copy of one item's data from a Misarex.BL Info. One constructor copies
 * each field straight from an Info. The other builds an entry from an id, municipality, category,
 * title, icon category and image counts. It fills the rest with zeros, empty strings and
 * DateTime.MinValue and marks the entry as read.
 */
using System;
using Misarex.BL;

namespace Misarex.Droid.Adapters
{
    public class InfoMini
    {
        public int id { get; set; }
        public int idMuni { get; set; }
        public int idCat { get; set; }
        public int idSubCat { get; set; }

        public string titulo { get; set; }
        public string direccion { get; set; }

        public DateTime fecha { get; set; }
        public DateTime fechaEvento { get; set; }
        public DateTime fechaEventoFin { get; set; }

        public string imagen { get; set; }
        public int numImages { get; set; }
        public int vGallery { get; set; }
        public int icoCatId { get; set; }

        public short superficie { get; set; }
        /// <summary>
        /// aseos and habitaciones are sbyte, so each holds -128 to 127; superficie, a short, holds
        /// up to 32767.
        /// </summary>
        public sbyte aseos { get; set; }
        public sbyte habitaciones { get; set; }
        public double precio { get; set; }

        public bool Leido { get; set; }

        /// <summary>
        /// Copies each Info property across with no null checks, so a null info throws
        /// NullReferenceException and string fields keep whatever Info holds, including null.
        /// </summary>
        public InfoMini(Info info)
        {
            this.id = info.ID;
            this.idMuni = info.MunicipioID;
            this.idCat = info.CategoriaID;
            this.idSubCat = info.SubcategoriaID;
            this.titulo = info.Titulo;
            this.direccion = info.Direccion;
            this.fecha = info.Fecha;
            this.fechaEvento = info.FechaEvento;
            this.fechaEventoFin = info.FechaEventoFin;
            this.imagen = info.Imagen;
            this.numImages = info.NumImages;
            this.vGallery = info.VGallery;
            this.icoCatId = info.icoCatID;
            this.superficie = info.Superficie;
            this.aseos = info.Aseos;
            this.habitaciones = info.Habitaciones;
            this.precio = info.Precio;
            this.Leido = info.Leido;
        }

        public InfoMini(int id, int idMuni, int idCat, string titulo, int idIcoCat, int numImages, int vGallery)
        {
            this.id = id;
            this.idMuni = idMuni;
            this.idCat = idCat;
            // No subcategory is passed to this constructor, so idSubCat is 0; the idIcoCat
            // parameter is stored in icoCatId.
            this.idSubCat = 0;
            this.titulo = titulo;
            this.direccion = "";
            this.fecha = DateTime.MinValue;
            this.fechaEvento = DateTime.MinValue;
            this.fechaEventoFin = DateTime.MinValue;
            this.imagen = "";
            this.numImages = numImages;
            this.vGallery = vGallery;
            this.icoCatId = idIcoCat;
            this.superficie = 0;
            this.aseos = 0;
            this.habitaciones = 0;
            this.precio = 0;
            // Leido starts true here, while the Info constructor copies Info.Leido instead.
            this.Leido = true;
        }
    }
}
