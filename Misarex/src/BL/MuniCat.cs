/*
 * Row linking a municipality to a category, with order, name, active flag, colour and Info
 * counters. The indexes on CategoriaID and MunicipioID are separate and non-unique, so nothing
 * prevents two rows for the same pair.
 */
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;
public class MuniCat : IBusinessEntity
{
    public MuniCat()
    {
    }

    [PrimaryKey, AutoIncrement]
    public int ID { get; set; }

    public int InfoCount { get; set; }

    public int UnreadCount { get; set; }

    public int InfoCountInCat { get; set; }

    [Indexed(Name = "MuniCatIXCat", Unique = false)]
    public int CategoriaID { get; set; }

    [Indexed(Name = "MuniCatIXMuni", Unique = false)]
    public int MunicipioID { get; set; }

    public int Orden { get; set; }

    public string Nombre { get; set; }

    public bool Activo { get; set; }

    public string Color { get; set; }
}
