namespace Misarex.BL
{
    /// <summary>
    /// Inherits the SQLite attributes of Categoria; the extra counters and display fields are
    /// filled per municipality.
    /// </summary>
    public class CategoriaInfo : Categoria
    {
        public CategoriaInfo()
        {
        }
        // Para uso principalmente de las app, para saber cuántos Info tiene en esta categoría
        public int InfoCount { get; set; }
        // Para uso principalmente de las app, para saber cuántos Info no leídos tiene en esta categoría
        public int UnreadCount { get; set; }
        // Para uso principalmente de las app, para saber cuántos Info tiene en esta categoría y sus descendientes
        public int InfoCountInCat { get; set; }
        // Para uso principalmente de las app, para saber su Color
        public string Color { get; set; }
        public int Orden { get; set; }
        public bool Activo { get; set; }
    }
}
