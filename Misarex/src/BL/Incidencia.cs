/*
 * Plain data holder for an incident record, with no SQLite attributes and no entity interface.
 */
using System;
namespace Misarex.BL;
public class Incidencia
{
    public Incidencia()
    {
    }

    public string municipio { get; set; }

    public string titulo { get; set; }

    public DateTime fecha { get; set; }

    public string estado { get; set; }

    public string notas { get; set; }
}
