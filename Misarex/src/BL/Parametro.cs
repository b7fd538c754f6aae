/*
 * Settings row with an auto-increment ID and a unique Clave, so each key has a single Valor.
 */
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;
public class Parametro : IBusinessEntity
{
	public Parametro()
	{
	}

	[PrimaryKey, AutoIncrement]
	public int ID { get; set; }

	[Indexed(Name = "ParametroPK2", Unique = true)]
	public string Clave { get; set; }
	
	public string Valor { get; set;}
}
