/*
 * Category row used both as a SQLite table and as an XML element. The database keys it on an
 * auto-increment ID. In XML it is identified by ID2 plus language, and children nest as cat
 * elements. CatHijas and Ico exist only on the XML side, while CatPadreID2 carries the parent link
 * in the database.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;
public class Categoria : IBusinessEntity
{
    public Categoria()
    {
        this.CatHijas = new List<Categoria>();
    }

    [PrimaryKey, AutoIncrement]
    [XmlIgnore]
    public int ID { get; set; }

    /// <summary>
    /// ID2 and Idioma form one unique composite index, so the same ID2 may repeat once per
    /// language.
    /// </summary>
    [Indexed(Name = "CategoriaPK2", Order = 1, Unique = true)]
    [XmlAttribute("id")]
    public int ID2 { get; set; }

    [Indexed(Name = "CategoriaPK2", Order = 2, Unique = true)]
    [XmlAttribute("lng")]
    public string Idioma { get; set; }

    [XmlAttribute("tit")]
    public string Nombre { get; set; }

    // Propiedad auxiliar para guardar y recuperar el ICO en BD Desktop como nombre textual
    [Ignore]
    [XmlAttribute("ico")]
    public string Ico { get; set; }

    [XmlIgnore]
    public int IcoID { get; set; }

    [XmlIgnore]
    public sbyte TipoInfo { get; set; }

    [XmlIgnore]
    [Indexed(Name = "CategoriaFKParent", Unique = false)]
    public int CatPadreID2 { get; set; }

    [Ignore]
    [XmlElement("cat")]
    public List<Categoria> CatHijas { get; set; }

    [XmlIgnore]
    public int NumHijos { get; set; }
}
