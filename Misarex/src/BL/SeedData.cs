/*
 * XML root for seed data: repeated par elements fill Parametros and cat elements fill Categorias,
 * each Categoria nesting its own children.
 */
using System.Collections.Generic;
using Misarex.BL.Contracts;
using System.Xml.Serialization;
using System.Xml;
 
namespace Misarex.BL;
public class SeedData
{
    public SeedData()
    {
        this.Parametros = new List<Parametro>();
        this.Categorias = new List<Categoria>();
    }

    [XmlElement("par")]
    public List<Parametro> Parametros { get; set; }

    [XmlElement("cat")]
    public List<Categoria> Categorias { get; set; }
}
