/*
 * Static wrapper over MisarexDatabase for the log table. Reads return entries newest first by
 * descending ID, and each added entry is stamped with UTC now plus the local offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Misarex.BL.Contracts;
using Misarex.DL;

namespace Misarex.BL.Managers;
public static class AppLogManager
{
	static AppLogManager()
	{
	}

	public static IEnumerable<AppLog> GetAppLog()
	{
		return MisarexDatabase.GetItems<AppLog>().OrderByDescending(x => x.ID);
    }

    public static void AddLog(string texto)
    {
        MisarexDatabase.SaveItem(new AppLog() 
        { 
            FechaHoraUtc = DateTime.UtcNow, 
            Offset = DateTimeOffset.Now.Offset.Hours, 
            Texto = texto 
        });
    }
}
