/*
 * Plain class holding a municipality id, a category id, a name, an order, an active flag and a
 * colour, not mapped to SQLite.
 */
namespace Misarex.BL;
public class PersoCat
{
	public PersoCat()
	{
	}


	public int idMuni { get; set; }
	public int idCat { get; set; }
	public string Nombre { get; set; }
	public int Orden { get; set; }
	public bool Activo { get; set; }
	public string Color { get; set; }
}
