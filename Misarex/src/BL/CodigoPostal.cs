/*
 * Postal code row mapped by SQLite; CPostal is unique across the table, while many codes may share
 * one MunicipioID.
 */
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;
public class CodigoPostal : IBusinessEntity
{
    public CodigoPostal()
    {
    }
    [PrimaryKey, AutoIncrement]
    public int ID { get; set; }

    [Indexed(Name = "CodigoPostalPK2", Unique = true)]
    public int CPostal { get; set; }

    [Indexed(Name = "CodigoPostalIXMuni", Unique = false)]
    public int MunicipioID { get; set; }
}
