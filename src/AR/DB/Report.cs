using System;
using System.Collections.Generic;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// Which credit limit a report shows for an account: none, or the account's own.
	/// </summary>
	public enum tnAccountCreditLimit
	{
		NoCheck = 0,
		Account = 1,
		Customer = 2,
	}

	/// <summary>
	/// An account of the customer statement report: its balance as of the closing date and its
	/// billing account.
	/// </summary>
	[Serializable]
	public class recCustomerStatement : dorAccountBase
	{
		public tnAccountCreditLimit CreditLimitCheck { get; set; }
		public string BillingAccountName { get; set; }
	}

	[Serializable]
	public class roaCustomerStatement
	{
		public recCustomerStatement[] Customer { get; set; }
		public dorAccountLedgerBase[] Ledger { get; set; }
	}

	/// <summary>
	/// The open overdue amounts of an account (ID) in 30-day bands: 0-29, 30-59, 60-89 and 90 or
	/// more days past due.
	/// </summary>
	[Serializable]
	public class recAccountAging
	{
		public int ID { get; set; }
		public decimal Due1 { get; set; }
		public decimal Due2 { get; set; }
		public decimal Due3 { get; set; }
		public decimal Due4 { get; set; }
	}

	[Serializable]
	public class roaAccountAging
	{
		public dorAccountBase[] Account { get; set; }
		public recAccountAging[] Aging { get; set; }
	}

	/// <summary>
	/// A sold item of a host sale that a statement shows.
	/// </summary>
	[Serializable]
	public class recStatementItem
	{
		public int ID { get; set; }
		public int TransactionNumber { get; set; }
		public int ItemID { get; set; }
		public string ItemLookupCode { get; set; }
		public string Description { get; set; }
		public double Quantity { get; set; }
		public decimal Price { get; set; }
		public decimal SalesTax { get; set; }
	}

	/// <summary>
	/// The accounts of a report, held in a temporary table of the report's connection.
	/// </summary>
	public static partial class doAccountList
	{
		/// <summary>
		/// The accounts that the criteria (on AR_Account as A) and the query find, with their balances.
		/// </summary>
		public static List<dorAccountBase> Select(SqlDatabaseScope scope, rrTableQuery query, string criteria)
		{
			return new List<dorAccountBase>(scope.SelectList<dorAccountBase>(doAccount.Select + " WHERE " + criteria, query).List);
		}

		/// <summary>
		/// The IDs of the accounts that the criteria (on AR_Account as A, with the parameters given)
		/// and the query find.
		/// </summary>
		public static List<int> GetIndexes(SqlDatabaseScope scope, rrTableQuery query, string criteria, SqlParamValue[] ps)
		{
			return new List<dorAccountBase>(scope.SelectList<dorAccountBase>("SELECT A.* FROM AR_Account A WHERE " + criteria, query, ps ?? new SqlParamValue[0]).List)
				.ConvertAll(a => a.ID);
		}

		/// <summary>
		/// Puts the accounts found into the connection's account buffer; returns how many.
		/// </summary>
		public static int CreateBuffer(SqlDatabaseConnection cn, rrTableQuery query, string criteria)
		{
			cn.Scope.Execute("CREATE TEMP TABLE IF NOT EXISTS AccountBuffer (ID INTEGER PRIMARY KEY); DELETE FROM temp.AccountBuffer");
			List<int> ids = GetIndexes(cn.Scope, query, criteria, null);
			foreach (int id in ids) cn.Scope.Execute("INSERT INTO temp.AccountBuffer (ID) VALUES (@id)", new SqlParamValue("@id", id));
			return ids.Count;
		}

		public static void DropBuffer(SqlDatabaseConnection cn)
		{
			cn.Scope.Execute("DROP TABLE IF EXISTS temp.AccountBuffer");
		}
	}

	/// <summary>
	/// The account reports over the buffered accounts.
	/// </summary>
	public static class doAccountReport
	{
		/// <summary>
		/// The buffered accounts with their balance as of the closing date.
		/// </summary>
		public static List<dorAccountBase> SelectAccounts(SqlDatabaseConnection cn, DateTime closing)
		{
			List<dorAccountBase> list = cn.Scope.Select<dorAccountBase>(doAccount.Select + " JOIN temp.AccountBuffer X ON X.ID = A.ID ORDER BY A.Number");
			foreach (dorAccountBase a in list) a.Balance = new doAccount().CalcNetChange(cn.Scope, a.ID, null, closing);
			return list;
		}

		/// <summary>
		/// For each buffered account, its entries posted and due on or before the closing date and still
		/// open then, at their balance on that date, summed by how many whole periods of periodDays they
		/// are overdue (the last band takes the rest).
		/// </summary>
		public static List<recAccountAging> SelectAging(SqlDatabaseConnection cn, DateTime closing, int periodDays)
		{
			string band = "MIN(CAST((julianday(date(@d)) - julianday(date(L.DueDate))) AS INTEGER) / @p, 3)";
			return cn.Scope.Select<recAccountAging>("SELECT X.ID AS ID, "
				+ "COALESCE(SUM(CASE WHEN " + band + " = 0 THEN L.OpenACY END), 0) AS Due1, "
				+ "COALESCE(SUM(CASE WHEN " + band + " = 1 THEN L.OpenACY END), 0) AS Due2, "
				+ "COALESCE(SUM(CASE WHEN " + band + " = 2 THEN L.OpenACY END), 0) AS Due3, "
				+ "COALESCE(SUM(CASE WHEN " + band + " = 3 THEN L.OpenACY END), 0) AS Due4 "
				+ "FROM temp.AccountBuffer X LEFT JOIN (SELECT E.AccountID, E.DueDate, (SELECT SUM(D.AmountACY) FROM AR_LedgerDetail D "
				+ "WHERE D.LedgerEntryID = E.ID AND D.PostingDate <= @d) AS OpenACY FROM AR_LedgerEntry E WHERE E.PostingDate <= @d "
				+ "AND (E.ClosingDate IS NULL OR E.ClosingDate > @d) AND date(E.DueDate) <= date(@d)) L ON L.AccountID = X.ID "
				+ "GROUP BY X.ID", new SqlParamValue("@d", closing), new SqlParamValue("@p", periodDays));
		}
	}

	/// <summary>
	/// The customer statement report over the buffered accounts.
	/// </summary>
	public static class doCustomerReport
	{
		/// <summary>
		/// The buffered accounts with their balance as of the closing date (all of it when there is
		/// none), sorted by number (sort 0) or name (sort 1).
		/// </summary>
		public static List<recCustomerStatement> SelectCustomers(SqlDatabaseConnection cn, DateTime? closing, int sort)
		{
			return cn.Scope.Select<recCustomerStatement>("SELECT A.*, B.Number AS BillingAccountCode, B.Name AS BillingAccountName, "
				+ "CASE WHEN A.CreditLimit > 0 THEN 1 ELSE 0 END AS CreditLimitCheck, "
				+ "(SELECT SUM(D.AmountACY) FROM AR_LedgerDetail D JOIN AR_LedgerEntry L ON L.ID = D.LedgerEntryID "
				+ "WHERE L.AccountID = A.ID AND (@d IS NULL OR D.PostingDate <= @d)) AS Balance "
				+ "FROM AR_Account A JOIN temp.AccountBuffer X ON X.ID = A.ID LEFT JOIN AR_Account B ON B.ID = A.BillingAccount "
				+ (sort == 1 ? "ORDER BY A.Name, A.Number" : "ORDER BY A.Number"), new SqlParamValue("@d", closing));
		}

		/// <summary>
		/// The entries of the buffered customers posted from the starting to the closing date (an
		/// open end when a date is null), by customer.
		/// </summary>
		public static List<dorAccountLedgerBase> SelectLedgerEntries(SqlDatabaseConnection cn, DateTime? starting, DateTime? closing)
		{
			return cn.Scope.Select<dorAccountLedgerBase>(doAccountLedger.Select + " JOIN temp.AccountBuffer X ON X.ID = L.CustomerID "
				+ "WHERE (@s IS NULL OR L.PostingDate >= @s) AND (@c IS NULL OR L.PostingDate <= @c) ORDER BY L.CustomerID, L.PostingDate, L.ID",
				new SqlParamValue("@s", starting), new SqlParamValue("@c", closing));
		}
	}
}
