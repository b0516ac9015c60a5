using System;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// The kinds of change a receivable's history records.
	/// </summary>
	public enum AccountReceivableHistoryType
	{
		Adjust = 1,
	}

	/// <summary>A row of the host's AccountReceivable table: an open amount of a customer.</summary>
	[Serializable]
	public class dorAccountReceivable : dorBase
	{
		public int StoreID { get; set; }
		public decimal Balance { get; set; }
	}

	/// <summary>A row of the host's AccountReceivableHistory table: a change of a receivable.</summary>
	[Serializable]
	public class dorAccountReceivableHistory : dorBase
	{
		public int StoreID { get; set; }
		public int AccountReceivableID { get; set; }
		public decimal Amount { get; set; }
		public string Comment { get; set; }
		public DateTime Date { get; set; }
		public AccountReceivableHistoryType HistoryType { get; set; }
	}

	public class doAccountReceivable
	{
		/// <summary>
		/// The receivables that meet the criteria, narrowed by the query; none gives an empty array.
		/// </summary>
		public static dorAccountReceivable[] Select(SqlDatabaseScope scope, rrTableQuery query, string criteria, params SqlParamValue[] ps)
		{
			return scope.SelectList<dorAccountReceivable>("SELECT ID, StoreID, Balance FROM AccountReceivable WHERE " + criteria, query, ps).List;
		}

		/// <summary>
		/// Writes the receivable's balance.
		/// </summary>
		public void Modify(SqlDatabaseScope scope, dorAccountReceivable rec)
		{
			scope.Update("AccountReceivable", rec, "Balance");
		}
	}

	public class doAccountReceivableHistory
	{
		public void Insert(SqlDatabaseScope scope, dorAccountReceivableHistory rec)
		{
			rec.ID = scope.Insert("AccountReceivableHistory", rec, "StoreID", "AccountReceivableID", "Amount", "Comment", "Date", "HistoryType");
		}
	}
}
