/*
 * Municipality row keyed by an ID the caller supplies. CodigosPostales is ignored by SQLite and
 * filled separately, and PobPro builds a display label.
 */
using System;
using System.Collections.Generic;
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;
public class Municipio : IBusinessEntity
{
    public Municipio()
    {
        // Starts as an empty list, so it can be iterated without a null check when postal codes
        // were not loaded.
        CodigosPostales = new List<CodigoPostal>();
    }
    [PrimaryKey]
    public int ID { get; set; }

    public String Poblacion { get; set; }

    public String Provincia { get; set; }

    public String TelAmbulancia { get; set; }

    public String TelEmergencias { get; set; }

    public String TelForestales { get; set; }

    public String TelGuardiaCivil { get; set; }

    public String TelPolicia { get; set; }

    public String TelBomberos { get; set; }

    public String InfoTels { get; set; }

    public String Bienvenida { get; set; }

    public String EquipoGobierno { get; set; }

    public Int16 VPortada { get; set; }

    public Int16 VLogotipo { get; set; }

    public Int16 VImgBienvenida { get; set; }

	[Ignore]
    public List<CodigoPostal> CodigosPostales { get; set; }

    [Ignore]
    public string PobPro
    {
        get
        {
            // ToLower makes the comparison case-insensitive: Poblacion "Soria" with Provincia
            // "SORIA" gives " Soria", otherwise both names are joined, each after a space. A null
            // Poblacion or Provincia throws here.
            if (this.Poblacion.ToLower() == this.Provincia.ToLower())
                return " " + this.Poblacion;
            else
                return " " + this.Poblacion + " " + this.Provincia;
        }
    }
}
