using System;
using System.Globalization;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;

namespace MELDADEX.AR.DB
{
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
	}
}
