/*
 * Reads contacts of the optical module from RROPT_ContactDetail, and every query here only reads.
 * doOpticalContact offers a list for the table views through the static Select, the account number
 * alone through GetAccount, and a whole row through Get. Each of them filters by ID with a
 * parameter.
 */
using System;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A contact of the optical module (RROPT_ContactDetail).
	/// </summary>
	[Serializable]
	public class dorOpticalContactBase : dorBase
	{
		/// <summary>
		/// Both parts are made with the record and exposed only through their interfaces, so
		/// DetailName and Address always return these same objects.
		/// </summary>
		private readonly recContactName m_DetailName = new recContactName();
		private readonly recAddress m_Address = new recAddress();

		public string AccountNumber { get; set; }
		public string Name { get; set; }
		public IContactName DetailName { get { return this.m_DetailName; } }
		public string JobTitle { get; set; }
		public string Company { get; set; }
		public IContactAddress Address { get { return this.m_Address; } }
		public DateTime LastUpdated { get; set; }
	}

	[Serializable]
	public class dorOpticalContact : dorOpticalContactBase
	{
	}

	[Serializable]
	public class doaOpticalContact
	{
		public doaOpticalContact(dorOpticalContact rec)
		{
			this.REC = rec;
		}

		public dorOpticalContact REC { get; private set; }
	}

	public class doOpticalContact
	{
		/// <summary>
		/// The contacts (id 0) or the contact of ID id, in account number order.
		/// </summary>
		public static object Select(SqlDatabaseScope scope, rrTableQuery query, int id, string param)
		{
			// With id 0 the first test holds for every row, so the list holds all contacts; any
			// other id yields that one row or none.
			return scope.SelectList<dorOpticalContactBase>("SELECT * FROM RROPT_ContactDetail WHERE @id = 0 OR ID = @id", query,
				new SqlParamValue("@id", id));
		}

		/// <summary>
		/// The contact's account number, or null.
		/// </summary>
		public static string GetAccount(SqlDatabaseScope scope, int contactID)
		{
			return (string)scope.ExecuteScalar("SELECT AccountNumber FROM RROPT_ContactDetail WHERE ID = @id", new SqlParamValue("@id", contactID));
		}

		public dorOpticalContact Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorOpticalContact>("SELECT * FROM RROPT_ContactDetail WHERE ID = @id", new SqlParamValue("@id", id));
		}
	}
}
