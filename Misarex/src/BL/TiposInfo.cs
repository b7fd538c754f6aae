namespace Misarex.BL;

/// <summary>
/// The root categories, which are also the infos' TipoInfo (Constants.IdCat*).
/// </summary>
public enum TipoInfo
{
    Comercios = Constants.IdCatGuiaComercial,
    Noticias = Constants.IdCatNoticias,
    Vivienda = Constants.IdCatVivienda,
    Empleo = Constants.IdCatEmpleo,
    EmpleoMinutos = Constants.IdCatEmpleo,
    Rutas = Constants.IdCatRutas,
    Asociaciones = Constants.IdCatAsociaciones
}

public enum InfoCategorias
{
    AgendaEventos = Constants.IdCatAgenda
}

/// <summary>
/// The agenda's subcategories (Info.CategoriaID of an event).
/// </summary>
public enum InfoSubtipoInfo
{
    Ayuntamiento = Constants.IdCatAgendaAyuntamiento,
    RecaudacionMunicipal = Constants.IdCatAgendaTributos,
    Asociaciones = Constants.IdCatAgendaAsociaciones,
    Fiestas = Constants.IdCatAgendaFiestas,
    Cultura = Constants.IdCatAgendaCultura,
    Comercios = Constants.IdCatAgendaComercios,
    Deportes = Constants.IdCatAgendaDeportes
}

public static class Types
{
    public enum ENUM_TIPOS_INFO
    {
        Referencias = Constants.IdCatContactos
    }
}
