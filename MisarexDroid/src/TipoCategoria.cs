namespace Misarex.Droid
{
	/// <summary>
	/// Root categories by their id (Misarex.Constants.IdCat*), also the Info.TipoInfo of their infos.
	/// </summary>
	public enum TipoCategoria
	{
		Mascotas = 8
	}
}
