/*
 * SQLite-mapped log entry holding a UTC timestamp, the local offset in whole hours, and free text.
 */
using System;
using Misarex.BL.Contracts;
using SQLite;

namespace Misarex.BL;
public class AppLog : IBusinessEntity
{
	public AppLog()
	{
	}

	[PrimaryKey, AutoIncrement]
	public int ID { get; set; }

	public DateTime FechaHoraUtc { get; set; }

    public int Offset { get; set; }

    public string Texto { get; set; }
}
