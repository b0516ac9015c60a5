/*
 * Reads the host's Tender table: dorTender holds one row's columns, and doTender.GetList selects
 * every tender's ID, Code, Description, Inactive and Type, narrowed by the query.
 */
using System;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>A row of the host's Tender table.</summary>
	[Serializable]
	public class dorTender : dorBase
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public bool Inactive { get; set; }
		public int Type { get; set; }
	}

	public static class doTender
	{
		public static object GetList(SqlDatabaseScope scope, rrTableQuery query)
		{
			return scope.SelectList<dorTender>("SELECT ID, Code, Description, Inactive, Type FROM Tender", query);
		}
	}
}
