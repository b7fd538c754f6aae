/*
 * Aggregate of parameters, categories, municipalities, Infos and PersoCat entries, with a LastUpd
 * string. The constructor creates every list so none starts null, while LastUpd starts null.
 * Nothing here ties the lists together; callers must match Infos and PersoCats to municipalities
 * by their ids.
 */
using Misarex.BL.Contracts;
using System.Collections.Generic;

namespace Misarex.BL
{
    public class ServerData
    {
        public ServerData()
        {
            Parametros = new List<Parametro>();
            Categorias = new List<Categoria>();
            Municipios = new List<Municipio>();
            Infos = new List<Info>();
            PersoCats = new List<PersoCat>();
        }
        public List<Parametro> Parametros { get; set; }
        public List<Categoria> Categorias { get; set; }
        public List<Municipio> Municipios { get; set; }
        public List<Info> Infos { get; set; }
        public List<PersoCat> PersoCats { get; set; }
        public string LastUpd {get; set;}
    }
}
