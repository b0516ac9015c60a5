using System;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>A row of the host's Customer table.</summary>
	[Serializable]
	public class dorCustomer : dorBase
	{
		private readonly recAddress m_Address = new recAddress();

		public int AutoID { get; set; }
		public Guid SyncGuid { get; set; }
		public string AccountNumber { get; set; }
		public string Title { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Company { get; set; }
		public recAddress Address { get { return this.m_Address; } }
		public int StoreID { get; set; }
		public string CustomText1 { get; set; }
		public string CustomText2 { get; set; }
		public string CustomText3 { get; set; }
		public string CustomText4 { get; set; }
		public string CustomText5 { get; set; }
	}

	public static class doCustomer
	{
		/// <summary>
		/// The customer of the ID, or of the SyncGuid when the key is a Guid; null when none.
		/// </summary>
		public static dorCustomer Get(SqlDatabaseScope scope, object key)
		{
			return scope.SelectOne<dorCustomer>("SELECT * FROM Customer WHERE " + (key is Guid ? "SyncGuid" : "ID") + " = @key",
				new SqlParamValue("@key", key));
		}
	}
}
