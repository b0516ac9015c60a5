using System;
using System.Collections.Generic;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// The kinds of ledger entry. The POS batch names a charge CR and a credit DR, and a
	/// finance charge a Fee; those names share the values of Invoice, CreditMemo and FinanceCharge.
	/// </summary>
	public enum AccountLedgerType
	{
		Invoice = 0, CR = Invoice,
		CreditMemo = 1, DR = CreditMemo,
		FinanceCharge = 2, Fee = FinanceCharge,
		PaymentDR = 3,
		PaymentCR = 4,
		Standard = 5,
		Service = 6,
		Adjustment = 7,
		Premium = 8,
	}

	/// <summary>
	/// The document an entry comes from; an AR invoice is an invoice.
	/// </summary>
	public enum AccountDocumentType
	{
		Invoice = 0, ARInvoice = Invoice,
		CreditMemo = 1,
		Payment = 2,
		SalesJournal = 3,
	}

	/// <summary>
	/// The kinds of detail line of an entry. Only Invoice, Payment and Closing lines make up the
	/// entry's amount; every line makes up its balance.
	/// </summary>
	public enum AccountLedgerDetailType
	{
		Invoice = 0,
		Payment = 1,
		Closing = 2,
		Application = 3,
		Undone = 4,
		Initial = 5,
	}

	/// <summary>
	/// A payment profile, by its ID.
	/// </summary>
	public enum PaymentProfileType : byte
	{
	}

	/// <summary>
	/// The fields every ledger row has.
	/// </summary>
	[Serializable]
	public class dorAccountLedgerCore : dorBase
	{
		public int AccountID { get; set; }
		public int CustomerID { get; set; }
		public int StoreID { get; set; }
		public AccountDocumentType DocumentType { get; set; }
		public int DocumentID { get; set; }
		public DateTime PostingDate { get; set; }
		public DateTime DueDate { get; set; }
		public AccountLedgerType LedgerType { get; set; }
		public string Reference { get; set; }
		public string Description { get; set; }
		public int CurrencyID { get; set; }
		public double CurrencyFactor { get; set; }
		public bool Positive { get; set; }
		/// <summary>Null while the entry is open.</summary>
		public DateTime? ClosingDate { get; set; }
		public int ReasonID { get; set; }
		public int HoldReasonID { get; set; }
		public int UndoReasonID { get; set; }
	}

	/// <summary>
	/// A ledger entry as lists show it, with the number and name of its customer.
	/// </summary>
	[Serializable]
	public class dorAccountLedgerBase : dorAccountLedgerCore
	{
		public DateTime LastUpdated { get; set; }
		public int TransactionID { get; set; }
		public string CustomerCode { get; set; }
		public string CustomerName { get; set; }
		public decimal Amount { get; set; }
		public decimal AmountLCY { get; set; }
		public decimal AmountACY { get; set; }
		public decimal Balance { get; set; }
		public decimal BalanceLCY { get; set; }
		public decimal BalanceACY { get; set; }
	}

	/// <summary>
	/// A row of AR_LedgerEntry, with the number and name of its account.
	/// </summary>
	[Serializable]
	public class dorAccountLedger : dorAccountLedgerBase
	{
		public string ExtReference { get; set; }
		public int PayMethodID { get; set; }
		public int AuditEntryID { get; set; }
		public string AccountCode { get; set; }
		public string AccountName { get; set; }
		public AccountLinkType LinkType { get; set; }
		public int LinkID { get; set; }
		/// <summary>The number of the linked customer or contact (read in full mode).</summary>
		public string LinkCode { get; set; }
		public string Comment { get; set; }
	}

	/// <summary>
	/// An entry that an application links to another, with the application's date and reference.
	/// </summary>
	[Serializable]
	public class dorAccountLedgerApplication : dorAccountLedgerBase
	{
		public DateTime ApplicationDate { get; set; }
		public string ApplicationReference { get; set; }
		public int LedgerEntryID { get; set; }
	}

	[Serializable]
	public class dorAccountLedgerDetailBase : dorBase
	{
		public AccountLedgerDetailType DetailType { get; set; }
	}

	/// <summary>
	/// A detail line of a ledger entry. An application line names the header's application line
	/// (AppliedEntryID); an unapplied line names the line that reverses it (UnapplyEntryID).
	/// </summary>
	[Serializable]
	public class dorAccountLedgerDetail : dorAccountLedgerDetailBase
	{
		public int LedgerEntryID { get; set; }
		public DateTime PostingDate { get; set; }
		public string Reference { get; set; }
		public decimal Amount { get; set; }
		public decimal AmountLCY { get; set; }
		public decimal AmountACY { get; set; }
		public int AuditEntryID { get; set; }
		public int AppliedEntryID { get; set; }
		public decimal AppliedAmount { get; set; }
		public int UnapplyEntryID { get; set; }
		public int UnapplyReasonID { get; set; }

		/// <summary>
		/// A reversing line not saved yet: its ID becomes UnapplyEntryID when it is saved.
		/// </summary>
		[NonSerialized]
		internal dorAccountLedgerDetail UnapplyEntry;
	}

	/// <summary>
	/// A ledger entry with its detail lines, as it travels between the bo and ao classes.
	/// </summary>
	[Serializable]
	public class doaAccountLedger
	{
		public doaAccountLedger(dorAccountLedger rec)
		{
			this.REC = rec;
		}

		public dorAccountLedger REC { get; private set; }
		public dorAccountLedgerDetail[] Detail { get; set; }
	}

	/// <summary>
	/// A journal line: what is to be posted to an account.
	/// </summary>
	[Serializable]
	public class dorAccountJournal : dorBase
	{
		public int AccountID { get; set; }
		public int CustomerID { get; set; }
		public int StoreID { get; set; }
		public DateTime PostingDate { get; set; }
		public DateTime DueDate { get; set; }
		public AccountLedgerType LedgerType { get; set; }
		public string Reference { get; set; }
		public string Description { get; set; }
		public int CurrencyID { get; set; }
		public double CurrencyFactor { get; set; }
		public int ReasonID { get; set; }
		public int HoldReasonID { get; set; }
		public int UndoReasonID { get; set; }
		public AccountLinkType LinkType { get; set; }
		public int LinkID { get; set; }
		public int PayMethodID { get; set; }
		public string Comment { get; set; }
		public decimal Amount { get; set; }
		public decimal AmountLCY { get; set; }
		public decimal AmountACY { get; set; }
		public decimal Balance { get; set; }
		public decimal BalanceLCY { get; set; }
		public decimal BalanceACY { get; set; }
		public AccountApplicationMethod ApplicationMethod { get; set; }
		public int UnapplyEntryID { get; set; }
	}

	/// <summary>
	/// A scheduled payment of a journal line: it becomes a ledger entry of its own.
	/// </summary>
	[Serializable]
	public class dorAccountJournalPayment : dorBase
	{
		public DateTime DueDate { get; set; }
		public string Reference { get; set; }
		public string Description { get; set; }
		public decimal Amount { get; set; }
	}

	/// <summary>
	/// An amount picked to apply to the ledger entry ID.
	/// </summary>
	[Serializable]
	public class recAccountJournalApplication
	{
		public int ID { get; set; }
		public decimal Amount { get; set; }

		/// <summary>
		/// Orders applications by ledger entry.
		/// </summary>
		public static int Compare(recAccountJournalApplication a, recAccountJournalApplication b)
		{
			return a.ID.CompareTo(b.ID);
		}
	}

	[Serializable]
	public class doaAccountJournal
	{
		public doaAccountJournal(dorAccountJournal rec)
		{
			this.REC = rec;
		}

		public dorAccountJournal REC { get; private set; }
		public recAccountJournalApplication[] Application { get; set; }
		public dorAccountJournalPayment[] Payment { get; set; }
	}

	/// <summary>
	/// The host transaction (ID, 0 for none) that a batch of journal lines posts.
	/// </summary>
	[Serializable]
	public class dorAccountJournalBatch : dorBase
	{
		public AccountDocumentType DocumentType { get; set; }
		public int DocumentID { get; set; }
		public string ExtReference { get; set; }
	}

	[Serializable]
	public class doaAccountJournalBatch
	{
		public doaAccountJournalBatch(dorAccountJournalBatch rec)
		{
			this.REC = rec;
		}

		public dorAccountJournalBatch REC { get; private set; }
		public doaAccountJournal[] Journal { get; set; }
	}

	/// <summary>
	/// Data access to the detail lines of the ledger.
	/// </summary>
	public class doAccountLedgerDetail
	{
		internal static readonly string[] Columns =
		{
			"LedgerEntryID", "PostingDate", "DetailType", "Reference", "Amount", "AmountLCY", "AmountACY", "AuditEntryID",
			"AppliedEntryID", "AppliedAmount", "UnapplyEntryID", "UnapplyReasonID",
		};

		public dorAccountLedgerDetail Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorAccountLedgerDetail>("SELECT * FROM AR_LedgerDetail WHERE ID = @id", new SqlParamValue("@id", id));
		}

		public dorAccountLedgerDetail[] List(SqlDatabaseScope scope, int ledgerEntryID)
		{
			return scope.Select<dorAccountLedgerDetail>("SELECT * FROM AR_LedgerDetail WHERE LedgerEntryID = @id ORDER BY ID",
				new SqlParamValue("@id", ledgerEntryID)).ToArray();
		}

		/// <summary>
		/// True when the account had a movement posted from from (from the start when null) to to.
		/// </summary>
		public bool TestNetChange(SqlDatabaseScope scope, int accountID, DateTime? from, DateTime to)
		{
			return Convert.ToInt32(scope.ExecuteScalar("SELECT COUNT(*) FROM AR_LedgerDetail D JOIN AR_LedgerEntry L ON L.ID = D.LedgerEntryID "
				+ "WHERE L.AccountID = @a AND (@from IS NULL OR D.PostingDate >= @from) AND D.PostingDate <= @to",
				new SqlParamValue("@a", accountID), new SqlParamValue("@from", from), new SqlParamValue("@to", to))) > 0;
		}

		/// <summary>
		/// The account's movements (detail lines) posted after from up to to; fast leaves out the
		/// application lines.
		/// </summary>
		public List<dorAccountLedgerDetail> GetNetChange(SqlDatabaseScope scope, int accountID, DateTime from, DateTime to, bool fast)
		{
			return scope.Select<dorAccountLedgerDetail>("SELECT D.* FROM AR_LedgerDetail D JOIN AR_LedgerEntry L ON L.ID = D.LedgerEntryID "
				+ "WHERE L.AccountID = @a AND D.PostingDate > @from AND D.PostingDate <= @to AND (@fast = 0 OR D.DetailType <> @app) ORDER BY D.PostingDate, D.ID",
				new SqlParamValue("@a", accountID), new SqlParamValue("@from", from), new SqlParamValue("@to", to), new SqlParamValue("@fast", fast),
				new SqlParamValue("@app", AccountLedgerDetailType.Application));
		}
	}

	/// <summary>
	/// Data access to AR_LedgerEntry.
	/// </summary>
	public class doAccountLedger
	{
		/// <summary>
		/// The entry columns with the number and name of the customer and of the account.
		/// </summary>
		internal const string Select = "SELECT L.*, C.Number AS CustomerCode, C.Name AS CustomerName, A.Number AS AccountCode, A.Name AS AccountName "
			+ "FROM AR_LedgerEntry L LEFT JOIN AR_Account C ON C.ID = L.CustomerID LEFT JOIN AR_Account A ON A.ID = L.AccountID";

		private static readonly string[] Columns =
		{
			"AccountID", "CustomerID", "StoreID", "DocumentType", "DocumentID", "TransactionID", "PostingDate", "DueDate", "LedgerType",
			"Reference", "ExtReference", "Description", "CurrencyID", "CurrencyFactor", "Positive", "Amount", "AmountLCY", "AmountACY",
			"Balance", "BalanceLCY", "BalanceACY", "ClosingDate", "ReasonID", "HoldReasonID", "UndoReasonID", "PayMethodID",
			"AuditEntryID", "LinkType", "LinkID", "Comment", "LastUpdated",
		};

		private readonly doAccountLedgerDetail m_Detail = new doAccountLedgerDetail();

		public doAccountLedgerDetail LED { get { return this.m_Detail; } }

		/// <summary>
		/// The entries (key 0) or the entry of ID key, narrowed and ordered by the query.
		/// </summary>
		public object GetList(SqlDatabaseScope scope, rrTableQuery query, int key, string param)
		{
			return scope.SelectList<dorAccountLedgerBase>(Select + " WHERE @key = 0 OR L.ID = @key", query, new SqlParamValue("@key", key));
		}

		public dorAccountLedger Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorAccountLedger>(Select + " WHERE L.ID = @id", new SqlParamValue("@id", id));
		}

		/// <summary>
		/// The account's entries with a movement posted after from up to to.
		/// </summary>
		public List<dorAccountLedgerBase> GetNetChange(SqlDatabaseScope scope, int accountID, DateTime from, DateTime to)
		{
			return scope.Select<dorAccountLedgerBase>(Select + " WHERE L.AccountID = @a AND L.ID IN (SELECT D.LedgerEntryID FROM AR_LedgerDetail D "
				+ "WHERE D.PostingDate > @from AND D.PostingDate <= @to) ORDER BY L.PostingDate, L.ID",
				new SqlParamValue("@a", accountID), new SqlParamValue("@from", from), new SqlParamValue("@to", to));
		}

		/// <summary>
		/// The account's open entries, debits and credits, held or not, due by the closing date.
		/// </summary>
		public List<dorAccountLedgerBase> GetOverdue(SqlDatabaseScope scope, int accountID, DateTime closing)
		{
			return scope.Select<dorAccountLedgerBase>(Select + " WHERE L.AccountID = @a AND L.ClosingDate IS NULL AND L.BalanceACY <> 0 "
				+ "AND date(L.DueDate) <= date(@d) ORDER BY L.DueDate, L.ID", new SqlParamValue("@a", accountID), new SqlParamValue("@d", closing));
		}

		/// <summary>
		/// Makes the document of the entry (a finance charge) the statement it was charged on.
		/// </summary>
		public void LinkDocument(SqlDatabaseScope scope, int ledgerEntryID, int statementID)
		{
			scope.Execute("UPDATE AR_LedgerEntry SET DocumentID = @s WHERE ID = @id", new SqlParamValue("@s", statementID), new SqlParamValue("@id", ledgerEntryID));
		}

		/// <summary>
		/// Writes the entry and its new and changed detail lines; the new IDs go back into the
		/// same records.
		/// </summary>
		public void Update(SqlDatabaseScope scope, doaAccountLedger doa)
		{
			dorAccountLedger rec = doa.REC;
			rec.LastUpdated = DateTime.Now;
			scope.Save("AR_LedgerEntry", rec, Columns);
			if (doa.Detail == null) return;
			List<dorAccountLedgerDetail> changed = new List<dorAccountLedgerDetail>();
			foreach (dorAccountLedgerDetail d in doa.Detail)
			{
				d.LedgerEntryID = rec.ID;
				if (d.RecState == DataRecState.New) scope.Save("AR_LedgerDetail", d, doAccountLedgerDetail.Columns);
				else if (d.RecState == DataRecState.Modified) changed.Add(d);
			}
			foreach (dorAccountLedgerDetail d in doa.Detail)
			{
				if (d.UnapplyEntry == null) continue;
				d.UnapplyEntryID = d.UnapplyEntry.ID;
				d.UnapplyEntry = null;
				if (!changed.Contains(d)) changed.Add(d);
			}
			foreach (dorAccountLedgerDetail d in changed) scope.Update("AR_LedgerDetail", d, doAccountLedgerDetail.Columns);
			foreach (dorAccountLedgerDetail d in doa.Detail) d.AcceptChanges();
		}
	}

	/// <summary>
	/// The ledger as the journal applies its entries.
	/// </summary>
	public class doAccountJournal
	{
		/// <summary>
		/// The entries that applications link to the entry, each with the entry's application line
		/// (its date, reference and entry).
		/// </summary>
		public object GetList(SqlDatabaseScope scope, int ledgerEntryID)
		{
			return scope.SelectList<dorAccountLedgerApplication>("SELECT L.*, C.Number AS CustomerCode, C.Name AS CustomerName, "
				+ "H.PostingDate AS ApplicationDate, H.Reference AS ApplicationReference, H.LedgerEntryID AS LedgerEntryID "
				+ "FROM AR_LedgerDetail H JOIN AR_LedgerDetail D ON (D.AppliedEntryID = H.ID OR H.AppliedEntryID = D.ID) "
				+ "JOIN AR_LedgerEntry L ON L.ID = D.LedgerEntryID LEFT JOIN AR_Account C ON C.ID = L.CustomerID "
				+ "WHERE H.LedgerEntryID = @id AND H.DetailType = @app AND D.LedgerEntryID <> @id ORDER BY D.ID", null,
				new SqlParamValue("@id", ledgerEntryID), new SqlParamValue("@app", AccountLedgerDetailType.Application));
		}

		/// <summary>
		/// Up to top open entries of the account, not on hold, of the given sign and posted on or
		/// before the date, due first.
		/// </summary>
		public static List<int> ListEntriesToApply(SqlDatabaseScope scope, int accountID, bool positive, DateTime date, int top)
		{
			return scope.Select<Key>("SELECT ID FROM AR_LedgerEntry WHERE AccountID = @a AND Positive = @p AND ClosingDate IS NULL "
				+ "AND HoldReasonID = 0 AND date(PostingDate) <= date(@d) ORDER BY DueDate, ID LIMIT @top",
				new SqlParamValue("@a", accountID), new SqlParamValue("@p", positive), new SqlParamValue("@d", date.Date),
				new SqlParamValue("@top", top)).ConvertAll(k => k.ID);
		}

		/// <summary>
		/// The entries with a line applied by the header's application line that is not unapplied.
		/// </summary>
		public static List<int> ListEntriesToUnapply(SqlDatabaseScope scope, int applicationDetailID)
		{
			return scope.Select<Key>("SELECT DISTINCT LedgerEntryID AS ID FROM AR_LedgerDetail WHERE AppliedEntryID = @id AND UnapplyEntryID = 0",
				new SqlParamValue("@id", applicationDetailID)).ConvertAll(k => k.ID);
		}

		/// <summary>
		/// Points the lines applied by a header (marked with its negated entry ID) at the header's application line.
		/// </summary>
		public static void CommitApplication(SqlDatabaseScope scope, int tempAppliedEntryID, int applicationID)
		{
			scope.Execute("UPDATE AR_LedgerDetail SET AppliedEntryID = @id WHERE AppliedEntryID = @temp",
				new SqlParamValue("@id", applicationID), new SqlParamValue("@temp", tempAppliedEntryID));
		}

		private class Key
		{
			public int ID { get; set; }
		}
	}

	public static class tsAccountLedgerBase
	{
		public static rrTable Build()
		{
			return TableSchema.Blank("AR_LedgerEntry", "ID");
		}
	}
}
