using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// How an account gets its statements.
	/// </summary>
	public enum StatementDeliveryMethod
	{
		Mail = 0, ToPrint = Mail,
		EMail = 1, ToEMail = EMail,
	}

	/// <summary>
	/// An account as the lists show it. Balance is the open balance of the entries billed to the
	/// account; BillingAccountCode is the number of the account that bills it.
	/// </summary>
	[Serializable]
	public class dorAccountBase : dorBase
	{
		private readonly recContactName m_DetailName = new recContactName();
		private readonly recAddress m_Address = new recAddress();

		public string Number { get; set; }
		public string Name { get; set; }
		public string ExtCode { get; set; }
		public IContactName DetailName { get { return this.m_DetailName; } }
		public string JobTitle { get; set; }
		public string Company { get; set; }
		public AccountType Type { get; set; }
		public AccountStatus Status { get; set; }
		public int GroupID { get; set; }
		public int PayTermsID { get; set; }
		public int FinChargeID { get; set; }
		public int ManagerID { get; set; }
		public int CurrencyID { get; set; }
		public decimal CreditLimit { get; set; }
		public decimal? Balance { get; set; }
		public int BillingAccount { get; set; }
		public string BillingAccountCode { get; set; }
		public recAddress Address { get { return this.m_Address; } }
		public DateTime LastUpdated { get; set; }
	}

	/// <summary>
	/// A row of AR_Account. CustomerBalance is the open balance of the entries posted for the
	/// account as a customer, whoever is billed for them.
	/// </summary>
	[Serializable]
	public class dorAccount : dorAccountBase, IAccountRecord
	{
		public int StoreID { get; set; }
		public string BillingAccountName { get; set; }
		public AccountCreditLimitCheck CreditLimitCheck { get; set; }
		public int CountryID { get; set; }
		public int RegionID { get; set; }
		public int LocationID { get; set; }
		public int StatementType { get; set; }
		public AccountApplicationMethod ApplicationMethod { get; set; }
		public StatementDeliveryMethod StatementDelivery { get; set; }
		public string StatementAddress { get; set; }
		public string Notes { get; set; }
		public string CustomText1 { get; set; }
		public string CustomText2 { get; set; }
		public string CustomText3 { get; set; }
		public string CustomText4 { get; set; }
		public string CustomText5 { get; set; }
		public double CustomNumber1 { get; set; }
		public double CustomNumber2 { get; set; }
		public double CustomNumber3 { get; set; }
		public double CustomNumber4 { get; set; }
		public double CustomNumber5 { get; set; }
		public DateTime? CustomDate1 { get; set; }
		public DateTime? CustomDate2 { get; set; }
		public DateTime? CustomDate3 { get; set; }
		public DateTime? CustomDate4 { get; set; }
		public DateTime? CustomDate5 { get; set; }
		public decimal? BalanceDue { get; set; }
		public decimal? CustomerBalance { get; set; }
		public DateTime? ClosingDate { get; set; }
		public decimal ClosingBalance { get; set; }
		public int LastStatement { get; set; }
		public DateTime DateOpened { get; set; }
		public DateTime? LastActivity { get; set; }

		public IAccountRecord GetRecord()
		{
			return this;
		}
	}

	/// <summary>
	/// An account as it travels between the bo and ao classes.
	/// </summary>
	[Serializable]
	public class doaAccount
	{
		public doaAccount(dorAccount rec)
		{
			this.REC = rec;
		}

		public dorAccount REC { get; private set; }
	}

	/// <summary>
	/// Data access to AR_Account.
	/// </summary>
	public class doAccount
	{
		/// <summary>
		/// The account columns with the billing account's number and name and the balances.
		/// </summary>
		internal const string Select = "SELECT A.*, B.Number AS BillingAccountCode, B.Name AS BillingAccountName, "
			+ "(SELECT SUM(L.BalanceACY) FROM AR_LedgerEntry L WHERE L.AccountID = A.ID) AS Balance, "
			+ "(SELECT SUM(L.BalanceACY) FROM AR_LedgerEntry L WHERE L.CustomerID = A.ID) AS CustomerBalance "
			+ "FROM AR_Account A LEFT JOIN AR_Account B ON B.ID = A.BillingAccount";

		private static readonly string[] Columns =
		{
			"Number", "Name", "ExtCode", "Title", "First", "Middle", "Last", "Suffix", "JobTitle", "Company", "Type", "Status",
			"GroupID", "PayTermsID", "FinChargeID", "ManagerID", "CurrencyID", "CountryID", "RegionID", "LocationID", "StoreID",
			"CreditLimit", "CreditLimitCheck", "ApplicationMethod", "StatementType", "StatementDelivery", "StatementAddress",
			"BillingAccount", "Notes", "Address1", "Address2", "City", "State", "Zip", "Country", "Phone", "Mobile", "Fax", "EMail",
			"HomePage", "IM", "CustomText1", "CustomText2", "CustomText3", "CustomText4", "CustomText5", "CustomNumber1",
			"CustomNumber2", "CustomNumber3", "CustomNumber4", "CustomNumber5", "CustomDate1", "CustomDate2", "CustomDate3",
			"CustomDate4", "CustomDate5", "DateOpened", "LastUpdated",
		};

		public dorAccount Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorAccount>(Select + " WHERE A.ID = @id", new SqlParamValue("@id", id));
		}

		/// <summary>
		/// The open balance of the account's entries due from..to; held entries count only with
		/// withHeld set.
		/// </summary>
		public decimal? CalcBalanceDue(SqlDatabaseScope scope, int id, DateTime from, DateTime to, bool withHeld)
		{
			object v = scope.ExecuteScalar("SELECT SUM(BalanceACY) FROM AR_LedgerEntry WHERE AccountID = @id AND ClosingDate IS NULL "
				+ "AND DueDate >= @from AND DueDate <= @to AND (@held = 1 OR HoldReasonID = 0)",
				new SqlParamValue("@id", id), new SqlParamValue("@from", from), new SqlParamValue("@to", to), new SqlParamValue("@held", withHeld));
			return v == null ? (decimal?)null : Convert.ToDecimal(v);
		}

		/// <summary>
		/// Inserts a new account (opened today) or updates the account; the ID goes back into the record.
		/// </summary>
		public void Update(SqlDatabaseScope scope, doaAccount doa)
		{
			dorAccount rec = doa.REC;
			if (rec.RecState == APP.DB.DataRecState.New) rec.DateOpened = DateTime.Today;
			rec.LastUpdated = DateTime.Now;
			scope.Save("AR_Account", rec, Columns);
		}

		public void Delete(SqlDatabaseScope scope, dorAccountBase rec)
		{
			scope.Delete("AR_Account", rec.ID);
		}

		/// <summary>
		/// Marks the account as active now.
		/// </summary>
		public void MarkActivity(SqlDatabaseScope scope, int id)
		{
			scope.Execute("UPDATE AR_Account SET LastActivity = @now WHERE ID = @id", new SqlParamValue("@now", DateTime.Now), new SqlParamValue("@id", id));
		}

		/// <summary>
		/// The sum of the account's movements (detail lines) posted after from (from the start when
		/// null) up to and including to; 0 when there are none.
		/// </summary>
		public decimal? CalcNetChange(SqlDatabaseScope scope, int id, DateTime? from, DateTime to)
		{
			object v = scope.ExecuteScalar("SELECT SUM(D.AmountACY) FROM AR_LedgerDetail D JOIN AR_LedgerEntry L ON L.ID = D.LedgerEntryID "
				+ "WHERE L.AccountID = @id AND (@from IS NULL OR D.PostingDate > @from) AND D.PostingDate <= @to",
				new SqlParamValue("@id", id), new SqlParamValue("@from", from), new SqlParamValue("@to", to));
			return v == null ? decimal.Zero : Convert.ToDecimal(v);
		}

		/// <summary>
		/// Closes the account's billing period: its closing date, the balance then, and the last
		/// statement's number.
		/// </summary>
		public void ClosePeriod(SqlDatabaseScope scope, int id, DateTime date, decimal balance, int lastStatement)
		{
			scope.Execute("UPDATE AR_Account SET ClosingDate = @d, ClosingBalance = @b, LastStatement = @n WHERE ID = @id",
				new SqlParamValue("@d", date), new SqlParamValue("@b", balance), new SqlParamValue("@n", lastStatement), new SqlParamValue("@id", id));
		}

		/// <summary>
		/// True while the account has entries that are not closed.
		/// </summary>
		public static bool CheckOpenEntries(SqlDatabaseScope scope, int id)
		{
			return Convert.ToInt32(scope.ExecuteScalar("SELECT COUNT(*) FROM AR_LedgerEntry WHERE AccountID = @id AND ClosingDate IS NULL",
				new SqlParamValue("@id", id))) > 0;
		}

		/// <summary>
		/// True when the last closing is not verified: the account had activity that no billing
		/// close has taken in yet.
		/// </summary>
		public static bool CheckClosingDate(SqlDatabaseScope scope, int id)
		{
			return Convert.ToInt32(scope.ExecuteScalar("SELECT COUNT(*) FROM AR_Account WHERE ID = @id AND LastActivity IS NOT NULL "
				+ "AND (ClosingDate IS NULL OR LastActivity > ClosingDate)", new SqlParamValue("@id", id))) > 0;
		}
	}

	/// <summary>
	/// Lists of accounts.
	/// </summary>
	public static partial class doAccountList
	{
		/// <summary>
		/// The accounts (key 0) or the account of ID key, narrowed and ordered by the query.
		/// </summary>
		public static object Get(SqlDatabaseScope scope, rrTableQuery query, int key, string param)
		{
			return scope.SelectList<dorAccountBase>(doAccount.Select + " WHERE @key = 0 OR A.ID = @key", query, new SqlParamValue("@key", key));
		}

		/// <summary>
		/// The accounts that the query's filters find, by number.
		/// </summary>
		public static object Find(SqlDatabaseScope scope, rrTableQuery query)
		{
			return scope.SelectList<dorAccountBase>(doAccount.Select, query);
		}
	}

	/// <summary>
	/// An audit entry: who posted, at which store, in which transaction.
	/// </summary>
	[Serializable]
	public class dorAuditEntry : dorBase
	{
		public int UserID { get; set; }
		public int StoreID { get; set; }
		public int TransactionID { get; set; }
		public DateTime Created { get; set; }
	}

	public static class doAuditEntry
	{
		/// <summary>
		/// Writes the entry and returns its new ID.
		/// </summary>
		public static int Insert(SqlDatabaseScope scope, dorAuditEntry rec)
		{
			rec.Created = DateTime.Now;
			rec.ID = scope.Insert("AR_AuditEntry", rec, "UserID", "StoreID", "TransactionID", "Created");
			return rec.ID;
		}
	}

	public static class tsAccountBase
	{
		public static rrTable Build()
		{
			return TableSchema.Blank("AR_Account", "Number");
		}
	}
}
