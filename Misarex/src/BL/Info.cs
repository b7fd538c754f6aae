/*
 * Main content row, keyed by an ID the caller supplies, since the primary key is not
 * auto-increment. Six of its indexes start with MunicipioID and then narrow by type, category,
 * subcategory or date, so lookups filtered by municipality can use them. InfoIXCat and
 * InfoIXFechaLeido are the exceptions, keyed on category alone and on date then read flag. One
 * flat row carries contact, location, size, price and route fields whatever the type.
 */
using System;
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;
public class Info : IBusinessEntity
{
    /// <summary>
    /// Values are explicit and sbyte-based so they compare directly with the TipoInfo column; the
    /// column itself accepts any sbyte, not only these three.
    /// </summary>
    public enum TiposInfo : sbyte { Vivienda = 6, Empleo = 7, Ruta = 9 }

    public Info()
    {
    }
    /// <summary>
    /// Without AutoIncrement, ID must be set before saving.
    /// </summary>
    [PrimaryKey]
    public int ID { get; set; }

    /// <summary>
    /// TipoInfo is second in three composites after MunicipioID, and two of them then order by
    /// FechaEvento or by Fecha.
    /// </summary>
    [Indexed(Name = "InfoIXMuniTipoInfo", Order = 2, Unique = false)]
    [Indexed(Name = "InfoIXMuniTipoInfoFechaEvento", Order = 2, Unique = false)]
    [Indexed(Name = "InfoIXMuniTipoInfoFecha", Order = 2, Unique = false)]
    public SByte TipoInfo { get; set; }

    public SByte SubtipoInfo { get; set; }

    public String Titulo { get; set; }

    [Indexed(Name = "InfoIXFechaLeido", Order = 1, Unique = false)]
    [Indexed(Name = "InfoIXMuniTipoInfoFecha", Order = 3, Unique = false)]
    public DateTime Fecha { get; set; }

    [Indexed(Name = "InfoIXMuniTipoInfoFechaEvento", Order = 3, Unique = false)]
    public DateTime FechaEvento { get; set; }

    public DateTime FechaEventoFin { get; set; }

    public String Texto { get; set; }

    /// <summary>
    /// Leido follows Fecha in InfoIXFechaLeido, so rows are grouped by date first and read state
    /// second.
    /// </summary>
    [Indexed(Name = "InfoIXFechaLeido", Order = 2, Unique = false)]
    public Boolean Leido { get; set; }

    public String Imagen { get; set; }

    public Int16 NumImages { get; set; }

    public Int16 VGallery { get; set; }

    public String EMail { get; set; }

    /// <summary>
    /// Both GPS coordinates are stored as text, not as numbers.
    /// </summary>
    public String LngGps { get; set; }

    public String LatGps { get; set; }

    public String Web { get; set; }

    public String Telefono { get; set; }

    public String Direccion { get; set; }

    public Int32 DistanciaCentro { get; set; }

    public SByte Habitaciones { get; set; }

    public SByte Dormitorios { get; set; }

    public SByte Aseos { get; set; }

    public Int16 Superficie { get; set; }

    public Double Precio { get; set; }

    public SByte DificultadRuta { get; set; }

    public SByte TipoRuta { get; set; }

    public Int32 DuracionRuta { get; set; }

    public Int32 icoCatID { get; set; }

    [Indexed(Name = "InfoIXMuni", Unique = false)]
    [Indexed(Name = "InfoIXMuniCat", Order = 1, Unique = false)]
    [Indexed(Name = "InfoIXMuniTipoInfo", Order = 1, Unique = false)]
    [Indexed(Name = "InfoIXMuniTipoInfoFechaEvento", Order = 1, Unique = false)]
    [Indexed(Name = "InfoIXMuniTipoInfoFecha", Order = 1, Unique = false)]
    [Indexed(Name = "InfoIXMuniSubcat", Order = 1, Unique = false)]
    public Int32 MunicipioID { get; set; }

    /// <summary>
    /// CategoriaID is indexed alone for lookups across every municipality, and again after
    /// MunicipioID in InfoIXMuniCat.
    /// </summary>
    [Indexed(Name = "InfoIXCat", Unique = false)]
    [Indexed(Name = "InfoIXMuniCat", Order = 2, Unique = false)]
    public Int32 CategoriaID { get; set; }

    [Indexed(Name = "InfoIXMuniSubcat", Order = 2, Unique = false)]
    public Int32 SubcategoriaID { get; set; }

}
