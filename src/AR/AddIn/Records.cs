/*
 * Carries account data between add-ins and the account code: an empty marker interface for an
 * account as an add-in sees it, and two serializable property bags. One holds the fields an add-in
 * brings to a new or existing account; the other describes a contact to create and link an account
 * for. Neither class holds logic, and every member is an auto-property that keeps its type's
 * default until a caller sets it.
 */
using System;

namespace MELDADEX.AR.AddIn
{
	/// <summary>
	/// An account as an add-in sees it.
	/// </summary>
	public interface IAccountRecord
	{
	}

	/// <summary>
	/// Account data that an add-in brings into a new or an existing account.
	/// </summary>
	[Serializable]
	public class recAccountUpdate
	{
		public string Number { get; set; }
		/// <summary>
		/// An unset Type is Undefined (0); Business and Company are one value (2), so either name
		/// matches the same stored type.
		/// </summary>
		public AccountType Type { get; set; }
		/// <summary>
		/// Status counts as active below Closed (4); Hold and Blocked share 1, so the default
		/// Normal (0) leaves an account active.
		/// </summary>
		public AccountStatus Status { get; set; }
		public string Name { get; set; }
		public string Title { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		public string Suffix { get; set; }
		public string JobTitle { get; set; }
		public string Company { get; set; }
		public string Address1 { get; set; }
		public string Address2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zip { get; set; }
		public string Country { get; set; }
		public string Phone { get; set; }
		public string Mobile { get; set; }
		public string Fax { get; set; }
		public string EMail { get; set; }
		public string HomePage { get; set; }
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
		/// <summary>
		/// The dates are nullable so a date can be left unset, while the number fields above fall
		/// back to 0.
		/// </summary>
		public DateTime? CustomDate1 { get; set; }
		public DateTime? CustomDate2 { get; set; }
		public DateTime? CustomDate3 { get; set; }
		public DateTime? CustomDate4 { get; set; }
		public DateTime? CustomDate5 { get; set; }
		public int BillingAccount { get; set; }
		public int GroupID { get; set; }
	}

	/// <summary>
	/// A contact of an add-in that an account is to be created for and linked to.
	/// </summary>
	[Serializable]
	public class recAccountCreate
	{
		public int ID { get; set; }
		public string Number { get; set; }
		public string Name { get; set; }
		public AccountType Type { get; set; }
		public string JobTitle { get; set; }
		public string Company { get; set; }
		public string Title { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		public string Suffix { get; set; }
		public string Address1 { get; set; }
		public string Address2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zip { get; set; }
		public string Country { get; set; }
		public string Phone { get; set; }
		public string Mobile { get; set; }
		public string Fax { get; set; }
		public string EMail { get; set; }
		public string HomePage { get; set; }
		public string IM { get; set; }
		/// <summary>The account number the contact holds, if any.</summary>
		public string Account { get; set; }
		/// <summary>
		/// The default None (0), also named Unknown and Undefined, links to nothing; every real
		/// link type is 1 or more.
		/// </summary>
		public AccountLinkType LinkType { get; set; }
		public int StoreID { get; set; }
		/// <summary>
		/// When sent as a SqlParamValue, a Guid goes to the database as text.
		/// </summary>
		public Guid SyncGuid { get; set; }
	}
}
