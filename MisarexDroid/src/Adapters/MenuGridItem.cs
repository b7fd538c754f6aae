/*
 * Plain data holder for one menu cell. The constructor takes titulo before the two image resource
 * IDs, which differs from the property order.
 */
namespace Misarex.Droid.Adapters
{
	public class MenuGridItem
	{
		public int idMuni { get; set; }
		public string key { get; set; }
		public string data { get; set; }
		public int imgRes { get; set; }
		public int imgResBig { get; set; }
		public string titulo { get; set; }

		public MenuGridItem(int idMuni, string key, string data, string titulo, int imgRes, int imgResBig)
		{
			this.idMuni = idMuni;
			this.key = key;
			this.data = data;
			this.titulo = titulo;
			this.imgRes = imgRes;
			this.imgResBig = imgResBig;
		}
	}
}
