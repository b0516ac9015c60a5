using System;
using System.Collections.Generic;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A statement of an account (AR_Statement). Its period starts the day after the previous
	/// closing and takes in what was posted on that day after the close; FinChargeAmount is the
	/// amount of its finance charge entry.
	/// </summary>
	[Serializable]
	public class dorAccountStatement : dorBase
	{
		public int AccountID { get; set; }
		public int Number { get; set; }
		public DateTime ClosingDate { get; set; }
		public decimal ClosingBalance { get; set; }
		public DateTime? PreviousDate { get; set; }
		public bool Voided { get; set; }
		public int FinChargeID { get; set; }
		public decimal? FinChargeAmount { get; set; }
		public int PrintCount { get; set; }
		public int UserID { get; set; }
		public DateTime LastUpdated { get; set; }
		public int AuditEntryID { get; set; }

		public DateTime? StartingDate { get { return this.PreviousDate.HasValue ? this.PreviousDate.Value.Date.AddDays(1) : (DateTime?)null; } }
	}

	/// <summary>
	/// A statement chosen to print.
	/// </summary>
	[Serializable]
	public class recAccountStatement
	{
		public int ID { get; set; }
		public int AccountID { get; set; }
		public int Number { get; set; }
	}

	/// <summary>
	/// The period and balances of a statement being built.
	/// </summary>
	[Serializable]
	public class recStatementBase
	{
		public DateTime? StartingDate { get; set; }
		public DateTime ClosingDate { get; set; }
		public int? Number { get; set; }
		public decimal PreviousBalance { get; set; }
		public decimal ClosingBalance { get; set; }
	}

	/// <summary>
	/// A statement's data: its account, entries with details and sold items, and overdue entries.
	/// </summary>
	[Serializable]
	public class roaStatementBase
	{
		public roaStatementBase(recStatementBase header, dorAccount account)
		{
			this.Header = header;
			this.Account = account;
		}

		public recStatementBase Header { get; private set; }
		public dorAccount Account { get; private set; }
		public dorAccountLedgerDetail[] Detail { get; set; }
		public dorAccountLedgerBase[] Ledger { get; set; }
		public dorAccountLedgerBase[] Ovedue { get; set; }
		public recStatementItem[] Item { get; set; }
		public recStatementItem[] ItemOverdue { get; set; }
	}

	public class doAccountStatement
	{
		private const string Select = "SELECT S.*, L.AmountACY AS FinChargeAmount FROM AR_Statement S LEFT JOIN AR_LedgerEntry L ON L.ID = S.FinChargeID";

		/// <summary>
		/// The statements of the account, narrowed and ordered by the query.
		/// </summary>
		public object GetList(SqlDatabaseScope scope, rrTableQuery query, int accountID, string param)
		{
			return scope.SelectList<dorAccountStatement>(Select + " WHERE S.AccountID = @a", query, new SqlParamValue("@a", accountID));
		}

		/// <summary>
		/// The account's most recent statement, or null.
		/// </summary>
		public dorAccountStatement Get(SqlDatabaseScope scope, int accountID)
		{
			return scope.SelectOne<dorAccountStatement>(Select + " WHERE S.AccountID = @a ORDER BY S.Number DESC LIMIT 1", new SqlParamValue("@a", accountID));
		}

		public dorAccountStatement Get(SqlDatabaseScope scope, int accountID, int number)
		{
			return scope.SelectOne<dorAccountStatement>(Select + " WHERE S.AccountID = @a AND S.Number = @n", new SqlParamValue("@a", accountID), new SqlParamValue("@n", number));
		}

		public dorAccountStatement Get(SqlDatabaseScope scope, int accountID, DateTime closingDate)
		{
			return scope.SelectOne<dorAccountStatement>(Select + " WHERE S.AccountID = @a AND date(S.ClosingDate) = date(@d) ORDER BY S.Number DESC LIMIT 1",
				new SqlParamValue("@a", accountID), new SqlParamValue("@d", closingDate));
		}

		public void Insert(SqlDatabaseScope scope, dorAccountStatement rec)
		{
			rec.ID = scope.Insert("AR_Statement", rec, "AccountID", "Number", "ClosingDate", "ClosingBalance", "PreviousDate", "Voided",
				"FinChargeID", "PrintCount", "UserID", "LastUpdated", "AuditEntryID");
		}

		/// <summary>
		/// The statements closed on the date, of the query's accounts that get them by the
		/// delivery method, printed printCount times (any count when null).
		/// </summary>
		public recAccountStatement[] GetPrint(SqlDatabaseScope scope, rrTableQuery query, DateTime closingDate, int delivery, int? printCount)
		{
			List<int> accounts = doAccountList.GetIndexes(scope, query, "A.StatementDelivery = @dl", new[] { new SqlParamValue("@dl", delivery) });
			List<recAccountStatement> list = new List<recAccountStatement>();
			foreach (recAccountStatement s in scope.Select<recAccountStatement>("SELECT ID, AccountID, Number FROM AR_Statement "
				+ "WHERE date(ClosingDate) = date(@d) AND Voided = 0 AND (@pc IS NULL OR PrintCount = @pc) ORDER BY AccountID, Number",
				new SqlParamValue("@d", closingDate), new SqlParamValue("@pc", printCount)))
				if (accounts.Contains(s.AccountID)) list.Add(s);
			return list.ToArray();
		}

		/// <summary>
		/// Counts one more print of the statement.
		/// </summary>
		public void MarkPrint(SqlDatabaseScope scope, int statementID)
		{
			scope.Execute("UPDATE AR_Statement SET PrintCount = PrintCount + 1 WHERE ID = @id", new SqlParamValue("@id", statementID));
		}
	}

	/// <summary>
	/// The host's sold items that statements show.
	/// </summary>
	public class doStatementBase
	{
		/// <summary>
		/// The sold items of the account's invoice and credit memo entries posted in (from, to], or
		/// with overdue, of its open entries due by to. Format class 0 is the older host layout,
		/// which keeps no sales tax per line.
		/// </summary>
		public List<recStatementItem> GetRmsItems(SqlDatabaseScope scope, int accountID, DateTime from, DateTime to, int formatClass, bool overdue)
		{
			string entries = overdue
				? "L.ClosingDate IS NULL AND L.BalanceACY <> 0 AND date(L.DueDate) <= date(@to)"
				: "L.PostingDate > @from AND L.PostingDate <= @to";
			return scope.Select<recStatementItem>("SELECT E.ID, E.TransactionNumber, E.ItemID, I.ItemLookupCode, I.Description, E.Quantity, E.Price, "
				+ (formatClass == 0 ? "0" : "E.SalesTax") + " AS SalesTax FROM TransactionEntry E LEFT JOIN Item I ON I.ID = E.ItemID "
				+ "WHERE E.TransactionNumber IN (SELECT L.DocumentID FROM AR_LedgerEntry L WHERE L.AccountID = @a AND L.DocumentID <> 0 "
				+ "AND L.DocumentType IN (@inv, @cm) AND " + entries + ") ORDER BY E.TransactionNumber, E.ID",
				new SqlParamValue("@a", accountID), new SqlParamValue("@from", from), new SqlParamValue("@to", to),
				new SqlParamValue("@inv", AccountDocumentType.Invoice), new SqlParamValue("@cm", AccountDocumentType.CreditMemo));
		}
	}

	public static class tsAccountStatement
	{
		public static rrTable Build()
		{
			return TableSchema.Blank("AR_Statement", "Number");
		}
	}
}
