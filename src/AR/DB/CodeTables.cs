/*
 * Describes five AR code tables: payment terms, finance charges, statement types, account groups
 * and account managers. Each table pairs a serializable row class derived from dorBase, whose
 * first four properties are Code, ExtCode, Name and Inactive, with a doCodeTable subclass. That
 * subclass's constructor hands the base class the table name and a list of column names. Every
 * list but the account manager's repeats the property declarations in order, so a property added
 * to a row class needs its name added to the matching list.
 */
using System;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// When a payment is due: from the invoice's date or from the statement's closing date.
	/// </summary>
	public enum PaymentTermsDateDue
	{
		/// <summary>
		/// The members have implicit values, Invoice 0 and Statement 1, so reordering them changes
		/// the numbers they stand for.
		/// </summary>
		Invoice,
		Statement,
	}

	/// <summary>A row of AR_PaymentTerms.</summary>
	[Serializable]
	public class dorPaymentTerms : dorBase
	{
		/// <summary>The change flag that asks for the code's uniqueness test.</summary>
		public const int CheckUniqueCode_ParamNo = 1;

		public string Code { get; set; }
		public string ExtCode { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public PaymentTermsDateDue DateDueType { get; set; }
		public int GracePeriod { get; set; }
		public decimal MinimumPayment { get; set; }
	}

	public class doPaymentTerms : doCodeTable<dorPaymentTerms>
	{
		public doPaymentTerms() : base("AR_PaymentTerms", "Code", "ExtCode", "Name", "Inactive", "DateDueType", "GracePeriod", "MinimumPayment")
		{
		}
	}

	/// <summary>A row of AR_FinanceCharge.</summary>
	[Serializable]
	public class dorFinanceCharge : dorBase
	{
		public string Code { get; set; }
		public string ExtCode { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public decimal MinimumCharge { get; set; }
		/// <summary>
		/// AnnualInterestRate is the only double among these rows; the money amounts
		/// MinimumPayment, MinimumCharge and CreditLimit are decimal.
		/// </summary>
		public double AnnualInterestRate { get; set; }
		public bool ApplyToFinCharge { get; set; }
	}

	public class doFinanceCharge : doCodeTable<dorFinanceCharge>
	{
		public doFinanceCharge() : base("AR_FinanceCharge", "Code", "ExtCode", "Name", "Inactive", "MinimumCharge", "AnnualInterestRate", "ApplyToFinCharge")
		{
		}
	}

	/// <summary>A row of AR_StatementType.</summary>
	[Serializable]
	public class dorStatementType : dorBase
	{
		public string Code { get; set; }
		public string ExtCode { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public int DataSet { get; set; }
		public string Template { get; set; }
		public string Options { get; set; }
	}

	public class doStatementType : doCodeTable<dorStatementType>
	{
		public doStatementType() : base("AR_StatementType", "Code", "ExtCode", "Name", "Inactive", "DataSet", "Template", "Options")
		{
		}
	}

	/// <summary>
	/// A row of AR_AccountGroup: the defaults an account of the group takes.
	/// </summary>
	[Serializable]
	public class dorAccountGroup : dorBase
	{
		public string Code { get; set; }
		public string ExtCode { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public int NumberSeries { get; set; }
		public int PayTermsID { get; set; }
		public int FinChargeID { get; set; }
		public int CurrencyID { get; set; }
		public int ManagerID { get; set; }
		public int CountryID { get; set; }
		public int RegionID { get; set; }
		public int LocationID { get; set; }
		public int StatementType { get; set; }
		public decimal CreditLimit { get; set; }
		public AccountCreditLimitCheck CreditLimitCheck { get; set; }
		public AccountApplicationMethod ApplicationMethod { get; set; }
	}

	public class doAccountGroup : doCodeTable<dorAccountGroup>
	{
		/// <summary>
		/// Sixteen column names, one for each property of dorAccountGroup and in the same order.
		/// </summary>
		public doAccountGroup() : base("AR_AccountGroup", "Code", "ExtCode", "Name", "Inactive", "NumberSeries", "PayTermsID", "FinChargeID",
			"CurrencyID", "ManagerID", "CountryID", "RegionID", "LocationID", "StatementType", "CreditLimit", "CreditLimitCheck", "ApplicationMethod")
		{
		}
	}

	/// <summary>A row of AR_AccountManager; Name is the detail name as "Last, First".</summary>
	[Serializable]
	public class dorAccountManager : dorBase
	{
		/// <summary>
		/// The name object is made with the record and the field is readonly, so DetailName always
		/// hands out this same object and callers change its parts in place rather than replace it.
		/// </summary>
		private readonly recContactName m_DetailName = new recContactName();

		public string Code { get; set; }
		public string ExtCode { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public IContactName DetailName { get { return this.m_DetailName; } }
		public string PhoneNumber { get; set; }
		public string MobileNumber { get; set; }
		public string EMail { get; set; }
		/// <summary>
		/// LoginID is the only nullable value-type property of these rows, so it can hold null as
		/// well as a number.
		/// </summary>
		public int? LoginID { get; set; }
	}

	public class doAccountManager : doCodeTable<dorAccountManager>
	{
		/// <summary>
		/// In place of DetailName the list names Title, First, Middle, Last and Suffix, none of
		/// which is a property of dorAccountManager itself; every other name matches a property.
		/// </summary>
		public doAccountManager() : base("AR_AccountManager", "Code", "ExtCode", "Name", "Inactive", "Title", "First", "Middle", "Last", "Suffix",
			"PhoneNumber", "MobileNumber", "EMail", "LoginID")
		{
		}
	}
}
