/*
 * Base for account report rows. It reads the common account fields from the record supplied
 * through the abstract DOR property and turns stored IDs into display text through the
 * dictionaries reached via CH, both of which each subclass supplies.
 */
namespace MELDADEX.RMS.AR.BO
{
	using MELDADEX.APP.BO;
	using MELDADEX.APP.Common;
	using MELDADEX.AR.AddIn;
	using MELDADEX.AR.Common;
	using MELDADEX.AR.DB;

	public abstract class rorAccountBase : rorBase
	{
		protected abstract dorAccountBase DOR { get; }
		protected abstract ContextHelper CH { get; }

		public int ID
		{
			get { return DOR.ID; }
		}

		public string Number
		{
			get { return DOR.Number; }
		}

		public string Name
		{
			// Company accounts show the company name, and every other account type shows the first
			// text of the detail name.
			get { return DOR.Type == AccountType.Company ? Company : FullName; }
		}

		public IContactName DetailName
		{
			get { return DOR.DetailName; }
		}

		public string FullName
		{
			get { return DOR.DetailName.GetText(0); }
		}

		public string JobTitle
		{
			get { return DOR.JobTitle; }
		}

		public string Company
		{
			get { return DOR.Company; }
		}

		public AccountType Type
		{
			get { return DOR.Type; }
		}

		public string TypeText
		{
			// Type and status texts come from the shared option lookup in rhAccount, not from the
			// record itself.
			get { return rhAccount.Option.Value.Type(DOR.Type); }
		}

		public AccountStatus Status
		{
			get { return DOR.Status; }
		}

		public string StatusText
		{
			get { return rhAccount.Option.Value.Status(DOR.Status); }
		}

		public int GroupID
		{
			get { return DOR.GroupID; }
		}

		public string GroupCode
		{
			// Each dictionary lookup uses column 0 for the code and column 1 for the name of the
			// same ID. The group, manager, payment terms and finance charge members all follow
			// this pattern.
			get { return CH.Dictionary.AccountGroups.GetText(DOR.GroupID, 0); }
		}

		public string GroupName
		{
			get { return CH.Dictionary.AccountGroups.GetText(DOR.GroupID, 1); }
		}

		public int ManagerID
		{
			get { return DOR.ManagerID; }
		}

		public string ManagerCode
		{
			get { return CH.Dictionary.AccountManagers.GetText(DOR.ManagerID, 0); }
		}

		public string ManagerName
		{
			get { return CH.Dictionary.AccountManagers.GetText(DOR.ManagerID, 1); }
		}

		public int PayTermsID
		{
			get { return DOR.PayTermsID; }
		}

		public string PayTermsCode
		{
			get { return CH.Dictionary.PaymentTerms.GetText(DOR.PayTermsID, 0); }
		}
		public string PayTermsName
		{
			get { return CH.Dictionary.PaymentTerms.GetText(DOR.PayTermsID, 1); }
		}

		public int FinChargeID
		{
			get { return DOR.FinChargeID; }
		}

		public string FinChargeCode
		{
			get { return CH.Dictionary.FinanceCharges.GetText(DOR.FinChargeID, 0); }
		}

		public string FinChargeName
		{
			get { return CH.Dictionary.FinanceCharges.GetText(DOR.FinChargeID, 1); }
		}

		public int CurrencyID
		{
			get { return DOR.CurrencyID; }
		}

		public string CurrencyCode
		{
			get { return string.Empty; }
		}

		public recAddress Address
		{
			get { return DOR.Address; }
		}

		public string AddressText
		{
			get { return DOR.Address.Format(false); }
		}
	}
}
