using System;
using System.Globalization;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A row of AR_AccountLink: the record LinkID (an int or a Guid) of the link type, linked to
	/// the account.
	/// </summary>
	[Serializable]
	public class dorAccountLink : dorBase
	{
		public int AccountID { get; set; }
		public object LinkID { get; set; }
		public AccountLinkType Type { get; set; }
	}

	/// <summary>
	/// A link with the number, name, address and store of the customer or contact it links.
	/// </summary>
	[Serializable]
	public class dorAccountLinkExt : dorAccountLink
	{
		private readonly recAddress m_Address = new recAddress();

		public string Number { get; set; }
		public string Title { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Company { get; set; }
		public int StoreID { get; set; }
		public recAddress Address { get { return this.m_Address; } }
	}

	/// <summary>
	/// An account to save and the record to link it to, as one post.
	/// </summary>
	[Serializable]
	public class recAccountLink
	{
		public doaAccount Account { get; set; }
		public AccountLinkType Type { get; set; }
		/// <summary>The linked record's ID or SyncGuid.</summary>
		public object LinkID { get; set; }
		public int StoreID { get; set; }
	}

	/// <summary>
	/// Data access to AR_AccountLink: the account that a record of the host (a customer, a
	/// department, ...) is linked to.
	/// </summary>
	public class doAccountLink
	{
		/// <summary>
		/// The ID of the account linked to linkID by the link type, or 0. LinkID is stored as text,
		/// so an int or a Guid link ID compares as its string.
		/// </summary>
		public int GetID(SqlDatabaseScope scope, object linkID, AccountLinkType type)
		{
			object v = scope.ExecuteScalar("SELECT AccountID FROM AR_AccountLink WHERE LinkID = @LinkID AND Type = @Type ORDER BY ID LIMIT 1",
				new SqlParamValue("@LinkID", Convert.ToString(linkID, CultureInfo.InvariantCulture)), new SqlParamValue("@Type", type));
			return v == null ? 0 : Convert.ToInt32(v);
		}

		/// <summary>
		/// Writes the link and returns its new ID.
		/// </summary>
		public int Insert(SqlDatabaseScope scope, object linkID, AccountLinkType type, int accountID)
		{
			return scope.Insert("AR_AccountLink", new { AccountID = accountID, LinkID = Convert.ToString(linkID, CultureInfo.InvariantCulture), Type = type },
				"AccountID", "LinkID", "Type");
		}

		/// <summary>
		/// Deletes the links of linkID by the link type, whatever account they link to.
		/// </summary>
		public void Delete(SqlDatabaseScope scope, object linkID, AccountLinkType type)
		{
			scope.Execute("DELETE FROM AR_AccountLink WHERE LinkID = @LinkID AND Type = @Type",
				new SqlParamValue("@LinkID", Convert.ToString(linkID, CultureInfo.InvariantCulture)), new SqlParamValue("@Type", type));
		}

		/// <summary>
		/// The links of the account with the linked customer's or optical contact's data. The
		/// optical link types (Optical to PatientMsg) are left out unless optical is set. A numeric
		/// LinkID comes back as an int.
		/// </summary>
		public object GetList(SqlDatabaseScope scope, int accountID, bool optical)
		{
			string sql = "SELECT L.ID, L.AccountID, L.Type, "
				+ "CASE WHEN L.LinkID GLOB '*[^0-9]*' THEN L.LinkID ELSE CAST(L.LinkID AS INTEGER) END AS LinkID, "
				+ "COALESCE(C.AccountNumber, O.AccountNumber) AS Number, COALESCE(C.Title, O.Title) AS Title, "
				+ "COALESCE(C.FirstName, O.First) AS FirstName, COALESCE(C.LastName, O.Last) AS LastName, "
				+ "COALESCE(C.Company, O.Company) AS Company, C.StoreID, COALESCE(C.Address1, O.Address1) AS Address1, "
				+ "COALESCE(C.Address2, O.Address2) AS Address2, COALESCE(C.City, O.City) AS City, COALESCE(C.State, O.State) AS State, "
				+ "COALESCE(C.Zip, O.Zip) AS Zip, COALESCE(C.Country, O.Country) AS Country, COALESCE(C.Phone, O.Phone) AS Phone, "
				+ "COALESCE(C.Fax, O.Fax) AS Fax, COALESCE(C.EMail, O.EMail) AS EMail "
				+ "FROM AR_AccountLink L "
				+ "LEFT JOIN Customer C ON L.Type = @customer AND (C.SyncGuid = L.LinkID OR C." + doRmsCustomer.KeyColumn + " = L.LinkID) "
				+ "LEFT JOIN RROPT_ContactDetail O ON L.Type BETWEEN @first AND @last AND O.ID = L.LinkID "
				+ "WHERE L.AccountID = @id AND (@optical = 1 OR L.Type NOT BETWEEN @first AND @last) ORDER BY L.ID";
			return new dolRecord<dorAccountLinkExt>
			{
				List = scope.Select<dorAccountLinkExt>(sql, new SqlParamValue("@id", accountID), new SqlParamValue("@optical", optical),
					new SqlParamValue("@customer", AccountLinkType.Customer), new SqlParamValue("@first", AccountLinkType.Optical),
					new SqlParamValue("@last", AccountLinkType.PatientMsg)).ToArray(),
				Pages = 1,
			};
		}
	}
}
