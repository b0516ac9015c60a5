using System;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// What the import does with a store customer. Unlink names the same action as Link: the
	/// worksheet marks a matched customer Unlink, and the post links it to that account.
	/// </summary>
	public enum RmsCustImportAction
	{
		None = 0,
		Create = 1,
		Link = 2, Unlink = Link,
	}

	/// <summary>
	/// A store customer as the import shows it, with the account it goes to and the import
	/// options copied in.
	/// </summary>
	[Serializable]
	public class dorRmsCustImport : dorBase
	{
		private readonly recContactName m_DetailName = new recContactName();
		private readonly recAddress m_Address = new recAddress();

		public int AutoID { get; set; }
		public string AccountNumber { get; set; }
		public IContactName DetailName { get { return this.m_DetailName; } }
		public string Company { get; set; }
		public IContactAddress Address { get { return this.m_Address; } }
		public decimal AccountBalance { get; set; }
		public AccountType AccountType { get; set; }
		public int AccountID { get; set; }
		public string AccountCode { get; set; }
		public RmsCustImportAction Action { get; set; }
		public int GroupID { get; set; }
		public bool UseRmsNumber { get; set; }
		public bool ImportBalance { get; set; }
		public DateTime? PostingDate { get; set; }
		public string Reference { get; set; }
		public string Description { get; set; }
	}

	public static class doRmsCustImport
	{
		/// <summary>
		/// The store customers of the query. An account import takes the customers not linked to
		/// an account yet, their AccountCode read from custom text customField (0: none); a balance
		/// import takes the linked customers whose balance is not zero, with the linked account. A
		/// customer with a company is a business account, one without an individual.
		/// </summary>
		public static object Select(SqlDatabaseScope scope, rrTableQuery query, bool balanceOnly, int customField)
		{
			string sql = "SELECT C.*, C.FirstName AS First, C.LastName AS Last, C.Balance AS AccountBalance, "
				+ "CASE WHEN COALESCE(C.Company, @none) = @none THEN @individual ELSE @business END AS AccountType, "
				+ "COALESCE(L.AccountID, 0) AS AccountID, COALESCE(A.Number, " + (customField == 0 ? "NULL" : "C.CustomText" + customField) + ") AS AccountCode "
				+ "FROM Customer C LEFT JOIN AR_AccountLink L ON L.Type = @customer AND L.LinkID = CAST(C." + doRmsCustomer.KeyColumn + " AS TEXT) "
				+ "LEFT JOIN AR_Account A ON A.ID = L.AccountID "
				+ "WHERE (@balance = 0 AND L.ID IS NULL) OR (@balance = 1 AND L.ID IS NOT NULL AND C.Balance <> 0)";
			return scope.SelectList<dorRmsCustImport>(sql, query, new SqlParamValue("@customer", AccountLinkType.Customer),
				new SqlParamValue("@balance", balanceOnly), new SqlParamValue("@none", String.Empty),
				new SqlParamValue("@individual", AccountType.Individual), new SqlParamValue("@business", AccountType.Business)).List;
		}
	}
}
