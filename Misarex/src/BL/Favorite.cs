/*
 * Marks an Info as favourite; the unique index on InfoID allows at most one row per Info.
 */
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;

public class Favorite : IBusinessEntity
{
    public Favorite()
    {
    }
    [PrimaryKey, AutoIncrement]
    public int ID { get; set; }

    [Indexed(Name = "FavoriteInfoID", Unique = true)]
    public int InfoID { get; set; }
}
