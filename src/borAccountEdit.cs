/*
 * Wraps one account data record (REC, a dorAccount held by borBase) so it can be edited field by
 * field. Setters write to REC and then call RegisterChange, and NotifyChanges for any dependent
 * properties they also change. Group, manager, payment terms, finance charge and statement type
 * are resolved by ID or code through lookups that read the parent boAccount's dictionary. Billing
 * links and group defaults are checked and applied here. Saving, deleting and refreshing are
 * handed to the parent. Add-in updates arrive through CopyRecord, which takes a create path or an
 * edit path depending on the record state.
 */
using System;
using System.Linq;

using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using MELDADEX.APP.Resources;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.BO;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.RMS.DB;
using MELDADEX.RMS.BO;
using MELDADEX.RMS.Common;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Editable account.
	/// </summary>
	public class borAccountEdit : borBase<dorAccount>, IRecordDelete, borAccountBase, ILookupable, IRecord, IContact
	{
		/// <summary>
		/// Set by the constructors (always Full for a brand-new account) and exposed through Mode;
		/// nothing else in this class reads it.
		/// </summary>
		private borAccountEditMode _mode;
		/// <summary>
		/// Owning business object, never null after construction. It supplies the lookup
		/// dictionaries and settings through CH, resolves billing accounts, and performs Update,
		/// Remove and Refresh for this record.
		/// </summary>
		private boAccount _parent;

		/// <summary>
		/// Group lookup.
		/// </summary>
		private lomAccountGroup _lomAccountGroup;
		/// <summary>
		/// Manager lookup.
		/// </summary>
		private lomAccountManager _lomAccountManager;
		/// <summary>
		/// Payment terms lookup.
		/// </summary>
		private lomPaymentTerms _lomPaymentTerms;
		/// <summary>
		/// Finance charge lookup.
		/// </summary>
		private lomFinanceCharge _lomFinanceCharge;
		/// <summary>
		/// Statmenet type lookup.
		/// </summary>
		private lomStatementType _lomStatementType;

		/// <summary>
		/// Creates new instance.
		/// </summary>
		/// <param name="parent">Parent BO.</param>
		internal borAccountEdit(boAccount parent)
		{
			if (parent == null) throw new ArgumentNullException("parent");
			_parent = parent;
			_mode = borAccountEditMode.Full;

			// LookupsInit must run before anything calls RecordBuild, which uses all five lookup
			// fields, so both constructors create them before the record is set up.
			this.LookupsInit();

			// New record defaults: New state, statement delivery by mail, and the store from the
			// session configuration. Every other field keeps the dorAccount default, so ID is 0
			// until saved.
			dorAccount rec = new dorAccount();
			rec.RecState = DataRecState.New;
			rec.StatementDelivery = StatementDeliveryMethod.Mail;
			rec.StoreID = ApplicationSession.Configuration.StoreID;

			this.RecordInit(rec);
		}

		internal borAccountEdit(boAccount parent, doaAccount doa, borAccountEditMode mode)
		{
			if (parent == null) throw new ArgumentNullException("parent");
			// Both the transfer object and its REC must be present; the exception names "record"
			// as the parameter.
			if (doa == null || doa.REC == null) throw new ArgumentNullException("record");
			_parent = parent;
			_mode = mode;

			this.LookupsInit();

			this.Load(doa);
		}

		private void LookupsInit()
		{
			// Each lookup gets a delegate instead of a collection, so the parent's dictionary is
			// read whenever the lookup needs it, not captured once here.
			_lomAccountGroup = new lomAccountGroup(delegate { return _parent.CH.Dictionary.AccountGroups; });
			_lomAccountManager = new lomAccountManager(delegate { return _parent.CH.Dictionary.AccountManagers; });
			_lomPaymentTerms = new lomPaymentTerms(delegate { return _parent.CH.Dictionary.PaymentTerms; });
			_lomFinanceCharge = new lomFinanceCharge(delegate { return _parent.CH.Dictionary.FinanceCharges; });
			_lomStatementType = new lomStatementType(delegate { return _parent.CH.Dictionary.StatementTypes; });
		}

		internal void Load(doaAccount doa)
		{
			// Replaces the edited record with the one carried by the transfer object.
			this.RecordInit(doa.REC);
		}

		protected override void ObjectSynch(object dat, string key)
		{
			// ObjectSynch and ObjectExtract form a pair for the base class: one rebuilds the
			// record from an incoming doaAccount, the other packs the current record into a new
			// doaAccount.
			doaAccount doa = ConvertExt.ObjectToClass<doaAccount>(dat);
			this.RecordInit(doa.REC);
		}

		protected override object ObjectExtract(string key)
		{
			doaAccount doa = new doaAccount(RecordPack());
			return doa;
		}

		internal void CopyCreate()
		{
			// Turns a loaded account into a new one that keeps the other field values. ID and
			// Number are cleared so saving creates a separate account. A blank Number is
			// acceptable here because RecordBeforeUpdate only demands a number for records not in
			// New state.
			REC.ResetChanges(DataRecState.New);
			REC.ID = 0;
			REC.Number = string.Empty;
		}

		/// <summary>
		/// Gets edit mode.
		/// </summary>
		public borAccountEditMode Mode
		{
			get { return _mode; }
		}

		/// <summary>
		/// Gets BO.
		/// </summary>
		internal boAccount Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// Gets lookup code.
		/// </summary>
		public string LookupCode
		{
			// ILookupable identifies an account by its Number as code and its Name as display
			// name.
			get { return REC.Number; }
		}

		/// <summary>
		/// Gets lookup name.
		/// </summary>
		public string LookupName
		{
			get { return REC.Name; }
		}

		public override bool HasChanges()
		{
			bool diffField = base.HasChanges();
			return diffField;
		}

		protected override void RecordBuild()
		{
			// Pushes the record's current IDs into each lookup. GroupApply calls it again after
			// copying group defaults, so the lookups follow the new values.
			_lomAccountGroup.Build(REC.GroupID);
			_lomAccountManager.Build(REC.ManagerID);
			_lomPaymentTerms.Build(REC.PayTermsID);
			_lomFinanceCharge.Build(REC.FinChargeID);
			_lomStatementType.Build(REC.StatementType);
		}

		public override int ID
		{
			get { return REC.ID; }
		}

		public DateTime LastUpdated
		{
			get
			{
				return REC.LastUpdated;
			}
			set
			{
				REC.LastUpdated = value;
				this.RegisterChange("LastUpdated");
			}
		}

		public string Number
		{
			get
			{
				return REC.Number;
			}
			set
			{
				REC.Number = value;
				// Number, BillingAccount and Status pass a numeric argument (1, 2 and 3) along
				// with the name; the other setters pass only the property name.
				RegisterChange(1, "Number");
			}
		}

		public string Name
		{
			get
			{
				return REC.Name;
			}
			set
			{
				// Writes Name directly. NameSyncName and CompanySyncName overwrite it later
				// whenever the type, the name parts or the company change.
				REC.Name = value;
				this.RegisterChange("Name");
			}
		}

		public IContactName DetailName
		{
			get { return REC.DetailName; }
		}

		public string FullName
		{
			get { return REC.DetailName.GetText(); }
			set
			{
				// SetText fills the name parts from one string. Only Individual accounts then
				// rebuild Name from those parts; other types keep their Name.
				REC.DetailName.SetText(value);
				if (REC.Type == AccountType.Individual)
				{
					this.NameSyncName();
				}
				this.RegisterChange("FullName");
			}
		}

		public void SetName(string title, string first, string middle, string last, string suffix)
		{
			// Same Individual-only Name rebuild as FullName, but the parts are supplied
			// separately.
			REC.DetailName.Copy(title, first, middle, last, suffix);
			if (REC.Type == AccountType.Individual)
			{
				this.NameSyncName();
			}
			this.RegisterChange("FullName");
		}

		/// <summary>
		/// Copies given name parts.
		/// </summary>
		/// <param name="name">Name to copy.</param>
		public void CopyName(IContactName name)
		{
			// Copies all parts from another contact name; Name is rebuilt only for Individual
			// accounts.
			REC.DetailName.Copy(name);
			if (REC.Type == AccountType.Individual)
			{
				this.NameSyncName();
			}
			this.RegisterChange("FullName");
		}

		public string JobTitle
		{
			get
			{
				return REC.JobTitle;
			}
			set
			{
				REC.JobTitle = value;
				this.RegisterChange("JobTitle");
			}
		}

		public string Company
		{
			get
			{
				return REC.Company;
			}
			set
			{
				REC.Company = value;
				// CompanySyncName copies the company into Name only for Business accounts, but it
				// raises the Company notification for every type.
				this.CompanySyncName();
				this.RegisterChange("Company");
			}
		}

		private void NameSyncName()
		{
			// Formats the name parts into Name and only notifies. The calling setter registers the
			// change under its own property name.
			REC.Name = ContactFormat.GetName(this.DetailName);
			this.NotifyChanges(new string[] { "Name" });
		}

		private void CompanySyncName()
		{
			// A Business account's Name always mirrors its Company. For example, with Company "X",
			// switching the type to Business makes Name "X".
			if (REC.Type == AccountType.Business)
			{
				REC.Name = REC.Company;
				this.NotifyChanges(new string[] { "Name" });
			}
			this.NotifyChanges(new string[] { "Company" });
		}

		public string ExtCode
		{
			get
			{
				return REC.ExtCode;
			}
			set
			{
				REC.ExtCode = value;
				this.RegisterChange("ExtCode");
			}
		}

		public AccountType Type
		{
			get
			{
				return REC.Type;
			}
			set
			{
				// The new type is stored first so the sync below sees it. Individual rebuilds Name
				// from the name parts; any other type goes through CompanySyncName, which changes
				// Name only for Business.
				REC.Type = value;
				if (REC.Type == AccountType.Individual)
				{
					this.NameSyncName();
				}
				else
				{
					this.CompanySyncName();
				}
				this.RegisterChange("Type");
			}
		}

		public AccountStatus Status
		{
			get
			{
				return REC.Status;
			}
			set
			{
				REC.Status = value;
				RegisterChange(3, "Status");
			}
		}

		public int StoreID
		{
			get { return REC.StoreID; }
			// Writes the store without RegisterChange or any notification.
			set { REC.StoreID = value; }
		}

		public int CurrencyID
		{
			// Read-only here; GroupApply is the only code in this class that changes the currency,
			// and only when the group has a nonzero currency.
			get { return REC.CurrencyID; }
		}

		public AccountRole Role
		{
			// Role is derived rather than stored: a BillingAccount of 0 means Parent, and any
			// other value means Subordinate.
			get { return (REC.BillingAccount == 0 ? AccountRole.Parent : AccountRole.Subordinate); }
		}

		public int BillingAccount
		{
			get { return REC.BillingAccount; }
			set
			{
				borAccount rec = null;
				// 0 clears the link. Any other ID must match an account the parent can load in
				// Base view, or a ValidationException naming the ID field is thrown before
				// SetBillingAccount runs its own checks.
				if (value != 0)
				{
					rec = this.Parent.Get(value, borAccountViewMode.Base);
					if (rec == null) throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhSysRecord.Field.ID, value));
				}
				this.SetBillingAccount(rec);
			}
		}

		public string BillingAccountCode
		{
			get { return REC.BillingAccountCode; }
			set
			{
				borAccount account = null;
				// A null or empty code clears the link. Otherwise the account is looked up by
				// number, and an unknown number throws before SetBillingAccount is reached.
				if (!string.IsNullOrEmpty(value))
				{
					account = this.Parent.Get(value, false, borAccountViewMode.Base);
					if (account == null) throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhAccount.Field.Number, value));
				}
				this.SetBillingAccount(account);
			}
		}

		public string BillingAccountName
		{
			get { return REC.BillingAccountName; }
		}

		public void SetBillingAccount(borAccountBase account)
		{
			// Clearing the link also resets CreditLimitCheck to None, matching the rule in the
			// CreditLimitCheck setter that a non-subordinate account must use None.
			if (account == null)
			{
				REC.BillingAccount = 0;
				REC.BillingAccountCode = string.Empty;
				REC.BillingAccountName = null;
				REC.CreditLimitCheck = AccountCreditLimitCheck.None;
			}
			else
			{
				// The target must not be Blocked and must itself be a parent, so links go only one
				// level deep. It must also use the same currency and must not be this account. For
				// example, account 42 cannot take 42 as its billing account.
				if (account.Status == AccountStatus.Blocked) throw new ValidationException(ResAppText.ValueMustNot(rhAccount.Field.Status, account.Status, rhAccount.TableName, rhAccount.Field.Number, account.Number));
				if (account.BillingAccount != 0) throw new ValidationException(ResAppText.ValueMust(rhAccount.Field.Role, AccountRole.Parent, rhAccount.TableName, rhAccount.Field.Number, account.Number));
				if (account.CurrencyID != REC.CurrencyID) throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhAccount.Field.Number, account.Number, ResArText.Text("VAL_ACCOUNT_CURRENCY")));
				if (account.ID == REC.ID) throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhAccount.Field.Number, account.Number, ResArText.Text("VAL_ACCOUNT_SREF")));
				REC.BillingAccount = account.ID;
				REC.BillingAccountCode = account.Number;
				REC.BillingAccountName = account.Name;
			}

			// Role and CreditLimitCheck are notified here because both can change with the billing
			// link.
			this.NotifyChanges(new string[] { "BillingAccountCode", "BillingAccountName", "Role", "CreditLimitCheck" });
			RegisterChange(2, "BillingAccount");
		}

		public int GroupID
		{
			get { return REC.GroupID; }
			// Both the ID and the code setter resolve through the lookup, so either one ends in
			// the same GroupApply.
			set { this.GroupApply(_lomAccountGroup.Resolve(value)); }
		}

		public string GroupCode
		{
			get { return _lomAccountGroup.GetCode(REC.GroupID); }
			set { this.GroupApply(_lomAccountGroup.Resolve(value)); }
		}

		public string GroupName
		{
			get { return _lomAccountGroup.GetName(REC.GroupID); }
		}

		private void GroupApply(lorAccountGroup group)
		{
			// The stored group ID is whatever the lookup's Load returns for the resolved group.
			REC.GroupID = _lomAccountGroup.Load(group);

			if (group != null)
			{
				// The group supplies defaults. A zero ID in the group leaves the account's current
				// value, while credit limit and application method are always copied. For example,
				// a group with PayTermsID 0 and FinChargeID 5 keeps the account's terms and sets
				// finance charge 5.
				if (group.PayTermsID != 0) REC.PayTermsID = group.PayTermsID;
				if (group.FinChargeID != 0) REC.FinChargeID = group.FinChargeID;
				if (group.CurrencyID != 0) REC.CurrencyID = group.CurrencyID;
				if (group.ManagerID != 0) REC.ManagerID = group.ManagerID;
				if (group.CountryID != 0) REC.CountryID = group.CountryID;
				if (group.RegionID != 0) REC.RegionID = group.RegionID;
				if (group.LocationID != 0) REC.LocationID = group.LocationID;
				if (group.StatementType != 0) REC.StatementType = group.StatementType;
				REC.CreditLimit = group.CreditLimit;
				// The credit check is copied only to subordinate accounts, which keeps parents at
				// None.
				if (REC.BillingAccount != 0) REC.CreditLimitCheck = group.CreditLimitCheck;
				REC.ApplicationMethod = group.ApplicationMethod;
				// Rebuilds the lookups because several IDs above may have been replaced.
				this.RecordBuild();
			}

			// Passes null instead of a single property name, as CopyAddress and CopyCreateRecord
			// do when many fields may change at once.
			this.RegisterChange(null);
		}

		public int ManagerID
		{
			get { return REC.ManagerID; }
			set { this.ManagerApply(_lomAccountManager.Resolve(value)); }
		}

		public string ManagerCode
		{
			get { return _lomAccountManager.GetCode(REC.ManagerID); }
			set { this.ManagerApply(_lomAccountManager.Resolve(value)); }
		}

		public string ManagerName
		{
			get { return _lomAccountManager.GetName(REC.ManagerID); }
		}

		private void ManagerApply(lorAccountManager manager)
		{
			// The same pattern serves manager, payment terms, finance charge and statement type:
			// store the ID returned by Load, notify the derived Code and Name properties, then
			// register the ID property.
			REC.ManagerID = _lomAccountManager.Load(manager);
			this.NotifyChanges(new string[] { "ManagerCode", "ManagerName" });
			this.RegisterChange("ManagerID");
		}

		public int PayTermsID
		{
			get { return REC.PayTermsID; }
			set { this.PayTermsApply(_lomPaymentTerms.Resolve(value)); }
		}

		public string PayTermsCode
		{
			get { return _lomPaymentTerms.GetCode(REC.PayTermsID); }
			set { this.PayTermsApply(_lomPaymentTerms.Resolve(value)); }
		}

		public string PayTermsName
		{
			get { return _lomPaymentTerms.GetName(REC.PayTermsID); }
		}

		private void PayTermsApply(lorPaymentTerms terms)
		{
			REC.PayTermsID = _lomPaymentTerms.Load(terms);
			this.NotifyChanges(new string[] { "PayTermsCode", "PayTermsName" });
			this.RegisterChange("PayTermsID");
		}

		public int FinChargeID
		{
			get { return REC.FinChargeID; }
			set { this.FinChargeApply(_lomFinanceCharge.Resolve(value)); }
		}

		public string FinChargeCode
		{
			get { return _lomFinanceCharge.GetCode(REC.FinChargeID); }
			set { this.FinChargeApply(_lomFinanceCharge.Resolve(value)); }
		}

		public string FinChargeName
		{
			get { return _lomFinanceCharge.GetName(REC.FinChargeID); }
		}

		private void FinChargeApply(lorFinanceCharge charge)
		{
			REC.FinChargeID = _lomFinanceCharge.Load(charge);
			this.NotifyChanges(new string[] { "FinChargeCode", "FinChargeName" });
			this.RegisterChange("FinChargeID");
		}

		public decimal CreditLimit
		{
			get
			{
				return REC.CreditLimit;
			}
			set
			{
				// Negative limits are rejected and zero is allowed. GroupApply writes
				// REC.CreditLimit directly, so this check covers only this setter.
				if (value < 0) throw new ValidationException(ResAppText.ValueMustPositive("CreditLimit"));
				REC.CreditLimit = value;
				this.RegisterChange("CreditLimit");
			}
		}

		public AccountCreditLimitCheck CreditLimitCheck
		{
			get { return REC.CreditLimitCheck; }
			set
			{
				// Any setting other than None is accepted only when the account has a billing
				// account (is Subordinate).
				if (value != AccountCreditLimitCheck.None && REC.BillingAccount == 0) throw new ValidationException(ResAppText.ValueMust(rhAccount.Field.CreditLimitCheck, AccountCreditLimitCheck.None));
				REC.CreditLimitCheck = value;
				this.RegisterChange("CreditLimitCheck");
			}
		}

		public AccountApplicationMethod ApplicationMethod
		{
			get { return REC.ApplicationMethod; }
			set
			{
				REC.ApplicationMethod = value;
				this.RegisterChange("ApplicationMethod");
			}
		}

		public int StatementType
		{
			get { return REC.StatementType; }
			set { this.StatementTypeApply(_lomStatementType.Resolve(value)); }
		}

		public string StatementTypeCode
		{
			get { return _lomStatementType.GetCode(REC.StatementType); }
			set { this.StatementTypeApply(_lomStatementType.Resolve(value)); }
		}

		public string StatementTypeName
		{
			get { return _lomStatementType.GetName(REC.StatementType); }
		}

		private void StatementTypeApply(lorStatementType type)
		{
			REC.StatementType = _lomStatementType.Load(type);
			this.NotifyChanges(new string[] { "StatementTypeCode", "StatementTypeName" });
			this.RegisterChange("StatementType");
		}

		public StatementDeliveryMethod StatementDelivery
		{
			get { return REC.StatementDelivery; }
			set
			{
				// Setting the same method returns early and keeps the address. A real change
				// discards the address entered for the previous method.
				if (REC.StatementDelivery == value) return;
				REC.StatementDelivery = value;
				REC.StatementAddress = string.Empty;
				this.NotifyChanges(new string[] { "StatementAddress" });
				this.RegisterChange("StatementDelivery");
			}
		}

		public string StatementAddress
		{
			get { return REC.StatementAddress; }
			set
			{
				REC.StatementAddress = value;
				this.RegisterChange("StatementAddress");
			}
		}

		public decimal? Balance
		{
			get { return REC.Balance; }
		}

		public decimal? BalanceDue
		{
			get { return REC.BalanceDue; }
		}

		public decimal? CustomerBalance
		{
			get { return REC.CustomerBalance; }
		}

		public decimal AvailableCredit
		{
			get
			{
				// Limit minus balance, or the full limit when no balance is loaded. For example,
				// limit 1000 and balance 250 give 750; a negative balance gives more than the
				// limit.
				return (REC.Balance.HasValue ? REC.CreditLimit - REC.Balance.Value : REC.CreditLimit);
			}
		}

		public decimal CustomerAvailableCredit
		{
			get
			{
				// Same calculation as AvailableCredit, using CustomerBalance instead of Balance.
				return (REC.CustomerBalance.HasValue ? REC.CreditLimit - REC.CustomerBalance.Value : REC.CreditLimit);
			}
		}

		public DateTime? ClosingDate
		{
			get { return REC.ClosingDate; }
		}

		public decimal ClosingBalance
		{
			get { return REC.ClosingBalance; }
		}

		public int LastStatement
		{
			get { return REC.LastStatement; }
		}

		public DateTime DateOpened
		{
			get { return REC.DateOpened; }
		}

		public DateTime? LastActivity
		{
			get { return REC.LastActivity; }
		}

		public string Notes
		{
			get { return REC.Notes; }
			set
			{
				REC.Notes = value;
				this.RegisterChange("Notes");
			}
		}

		public string AddressLine1
		{
			get { return REC.Address.Address1; }
			set
			{
				REC.Address.Address1 = value;
				this.RegisterChange("AddressLine1");
			}
		}

		public string AddressLine2
		{
			get { return REC.Address.Address2; }
			set
			{
				REC.Address.Address2 = value;
				this.RegisterChange("AddressLine2");
			}
		}

		public string AddressCity
		{
			get { return REC.Address.City; }
			set
			{
				REC.Address.City = value;
				this.RegisterChange("AddressCity");
			}
		}

		public string AddressState
		{
			get { return REC.Address.State; }
			set
			{
				REC.Address.State = value;
				this.RegisterChange("AddressState");
			}
		}

		public string AddressZip
		{
			get { return REC.Address.Zip; }
			set
			{
				REC.Address.Zip = value;
				this.RegisterChange("AddressZip");
			}
		}

		public string AddressCountry
		{
			get { return REC.Address.Country; }
			set
			{
				REC.Address.Country = value;
				this.RegisterChange("AddressCountry");
			}
		}

		public string AddressPhone
		{
			get { return REC.Address.Phone; }
			set
			{
				REC.Address.Phone = value;
				this.RegisterChange("AddressPhone");
			}
		}

		public string AddressMobile
		{
			get { return REC.Address.Mobile; }
			set
			{
				REC.Address.Mobile = value;
				this.RegisterChange("AddressMobile");
			}
		}

		public string AddressFax
		{
			get { return REC.Address.Fax; }
			set
			{
				REC.Address.Fax = value;
				this.RegisterChange("AddressFax");
			}
		}

		public string AddressEMail
		{
			get { return REC.Address.EMail; }
			set
			{
				REC.Address.EMail = value;
				this.RegisterChange("AddressEMail");
			}
		}

		public string AddressHomePage
		{
			get { return REC.Address.HomePage; }
			set
			{
				REC.Address.HomePage = value;
				this.RegisterChange("AddressHomePage");
			}
		}

		public void CopyAddress(IContactAddress address)
		{
			// Copies every address part at once and registers with null instead of one name per
			// address property.
			REC.Address.Copy(address);
			this.RegisterChange(null);
		}

		public IContactAddress Address
		{
			get { return REC.Address; }
		}

		public string CustomText1
		{
			get { return REC.CustomText1; }
			set
			{
				REC.CustomText1 = value;
				this.RegisterChange("CustomText1");
			}
		}

		public string CustomText2
		{
			get { return REC.CustomText2; }
			set
			{
				REC.CustomText2 = value;
				this.RegisterChange("CustomText2");
			}
		}

		public string CustomText3
		{
			get { return REC.CustomText3; }
			set
			{
				REC.CustomText3 = value;
				this.RegisterChange("CustomText3");
			}
		}

		public string CustomText4
		{
			get { return REC.CustomText4; }
			set
			{
				REC.CustomText4 = value;
				this.RegisterChange("CustomText4");
			}
		}

		public string CustomText5
		{
			get { return REC.CustomText5; }
			set
			{
				REC.CustomText5 = value;
				this.RegisterChange("CustomText5");
			}
		}

		public double CustomNumber1
		{
			get { return REC.CustomNumber1; }
			set
			{
				REC.CustomNumber1 = value;
				this.RegisterChange("CustomNumber1");
			}
		}

		public double CustomNumber2
		{
			get { return REC.CustomNumber2; }
			set
			{
				REC.CustomNumber2 = value;
				this.RegisterChange("CustomNumber2");
			}
		}

		public double CustomNumber3
		{
			get { return REC.CustomNumber3; }
			set
			{
				REC.CustomNumber3 = value;
				this.RegisterChange("CustomNumber3");
			}
		}

		public double CustomNumber4
		{
			get { return REC.CustomNumber4; }
			set
			{
				REC.CustomNumber4 = value;
				this.RegisterChange("CustomNumber4");
			}
		}

		public double CustomNumber5
		{
			get { return REC.CustomNumber5; }
			set
			{
				REC.CustomNumber5 = value;
				this.RegisterChange("CustomNumber5");
			}
		}

		public DateTime? CustomDate1
		{
			get { return REC.CustomDate1; }
			set
			{
				REC.CustomDate1 = value;
				this.RegisterChange("CustomDate1");
			}
		}

		public DateTime? CustomDate2
		{
			get { return REC.CustomDate2; }
			set
			{
				REC.CustomDate2 = value;
				this.RegisterChange("CustomDate2");
			}
		}

		public DateTime? CustomDate3
		{
			get { return REC.CustomDate3; }
			set
			{
				REC.CustomDate3 = value;
				this.RegisterChange("CustomDate3");
			}
		}

		public DateTime? CustomDate4
		{
			get { return REC.CustomDate4; }
			set
			{
				REC.CustomDate4 = value;
				this.RegisterChange("CustomDate4");
			}
		}

		public DateTime? CustomDate5
		{
			get { return REC.CustomDate5; }
			set
			{
				REC.CustomDate5 = value;
				this.RegisterChange("CustomDate5");
			}
		}

		protected override bool EnableFieldChange
		{
			get { return true; }
		}

		protected override void RecordBeforeUpdate()
		{
			// A number is required only for records that are not New, so new accounts may be saved
			// without one. An e-mail delivery method needs a non-blank statement address.
			if (this.RecordState != DataRecState.New && string.IsNullOrEmpty(REC.Number.Trim()))
				throw new ValidationException(ResAppText.ValueNotBlank(rhAccount.Field.Number));

			if (REC.StatementDelivery == StatementDeliveryMethod.EMail && string.IsNullOrEmpty(REC.StatementAddress.Trim()))
				throw new ValidationException(ResAppText.ValueNotBlank(rhAccount.Field.StatementAddress));
		}

		/// <summary>
		/// Updates record.
		/// </summary>
		public void Update()
		{
			// Saving is done by the parent, which receives this editor.
			_parent.Update(this);
		}

		/// <summary>
		/// Deletes this account.
		/// </summary>
		public void Delete()
		{
			// Removal is done by the parent, which receives this editor.
			_parent.Remove(this);
		}

		/// <summary>
		/// Resynchonizes customer balance.
		/// </summary>
		/// <returns>False if record was applied.</returns>
		public bool Resync()
		{
			// Returns whatever the parent's Refresh reports for this editor.
			return _parent.Refresh(this);
		}

		/// <summary>
		/// Gets account record for account edit add-ins.
		/// </summary>
		public IAccountRecord GetRecord()
		{
			return this.REC.GetRecord();
		}

		/// <summary>
		/// Copies account record from BO edit add-ins.
		/// </summary>
		public void CopyRecord(recAccountUpdate rec)
		{
			if (rec == null) throw new ArgumentNullException("rec");
			// A New record gets every field assigned; an existing one gets only the differences.
			if (this.REC.RecState == DataRecState.New)
			{
				this.CopyCreateRecord(rec);
			}
			else
			{
				this.CopyEditRecord(rec);
			}
		}

		private void CopyEditRecord(recAccountUpdate update)
		{
			// Only values that differ are assigned, and they go through the public setters, so
			// validation, name sync and change registration still apply. Type is set before the
			// name parts and Company so the sync uses the new type.
			if (this.Number != update.Number) { this.Number = update.Number; }
			if (this.Type != update.Type) { this.Type = update.Type; }
			if (this.Status != update.Status) { this.Status = update.Status; }

			// Name parts are compared one by one, but SetName is called once if any of them
			// differ.
			if (update.Title != this.DetailName.Title || update.FirstName != this.DetailName.First || update.MiddleName != this.DetailName.Middle || update.LastName != this.DetailName.Last || update.Suffix != this.DetailName.Suffix)
			{
				this.SetName(update.Title, update.FirstName, update.MiddleName, update.LastName, update.Suffix);
			}

			if (this.JobTitle != update.JobTitle) { this.JobTitle = update.JobTitle; }
			if (this.Company != update.Company) { this.Company = update.Company; }

			// Runs after the name parts and Company, so a non-empty update.Name wins over the
			// derived Name. An empty one keeps the derived value.
			if (!string.IsNullOrEmpty(update.Name) && this.Name != update.Name) { this.Name = update.Name; }

			if (this.AddressLine1 != update.Address1) { this.AddressLine1 = update.Address1; }
			if (this.AddressLine2 != update.Address2) { this.AddressLine2 = update.Address2; }
			if (this.AddressCity != update.City) { this.AddressCity = update.City; }
			if (this.AddressState != update.State) { this.AddressState = update.State; }
			if (this.AddressZip != update.Zip) { this.AddressZip = update.Zip; }
			if (this.AddressCountry != update.Country) { this.AddressCountry = update.Country; }
			if (this.AddressPhone != update.Phone) { this.AddressPhone = update.Phone; }
			if (this.AddressMobile != update.Mobile) { this.AddressMobile = update.Mobile; }
			if (this.AddressFax != update.Fax) { this.AddressFax = update.Fax; }
			if (this.AddressEMail != update.EMail) { this.AddressEMail = update.EMail; }
			if (this.AddressHomePage != update.HomePage) { this.AddressHomePage = update.HomePage; }

			if (this.CustomText1 != update.CustomText1) { this.CustomText1 = update.CustomText1; }
			if (this.CustomText2 != update.CustomText2) { this.CustomText2 = update.CustomText2; }
			if (this.CustomText3 != update.CustomText3) { this.CustomText3 = update.CustomText3; }
			if (this.CustomText4 != update.CustomText4) { this.CustomText4 = update.CustomText4; }
			if (this.CustomText5 != update.CustomText5) { this.CustomText5 = update.CustomText5; }

			if (this.CustomNumber1 != update.CustomNumber1) { this.CustomNumber1 = update.CustomNumber1; }
			if (this.CustomNumber2 != update.CustomNumber2) { this.CustomNumber2 = update.CustomNumber2; }
			if (this.CustomNumber3 != update.CustomNumber3) { this.CustomNumber3 = update.CustomNumber3; }
			if (this.CustomNumber4 != update.CustomNumber4) { this.CustomNumber4 = update.CustomNumber4; }
			if (this.CustomNumber5 != update.CustomNumber5) { this.CustomNumber5 = update.CustomNumber5; }

			if (this.CustomDate1 != update.CustomDate1) { this.CustomDate1 = update.CustomDate1; }
			if (this.CustomDate2 != update.CustomDate2) { this.CustomDate2 = update.CustomDate2; }
			if (this.CustomDate3 != update.CustomDate3) { this.CustomDate3 = update.CustomDate3; }
			if (this.CustomDate4 != update.CustomDate4) { this.CustomDate4 = update.CustomDate4; }
			if (this.CustomDate5 != update.CustomDate5) { this.CustomDate5 = update.CustomDate5; }

			// Billing is set before the group so GroupApply's subordinate check sees the new link.
			// The setter can throw on an invalid ID.
			if (this.BillingAccount != update.BillingAccount) { this.BillingAccount = update.BillingAccount; }

			if (this.GroupID != update.GroupID) { this.GroupID = update.GroupID; }
		}

		private void CopyCreateRecord(recAccountUpdate update)
		{
			// Number, type, status, name, job title, company, billing and group use the setters.
			// Address and custom fields are written straight to REC and covered by the final
			// RegisterChange(null).
			this.Number = update.Number;

			this.Type = update.Type;

			this.Status = update.Status;

			this.SetName(update.Title, update.FirstName, update.MiddleName, update.LastName, update.Suffix);

			this.JobTitle = update.JobTitle;
			this.Company = update.Company;

			if (!string.IsNullOrEmpty(update.Name)) { this.Name = update.Name; }

			this.REC.Address.Address1 = update.Address1;
			this.REC.Address.Address2 = update.Address2;
			this.REC.Address.City = update.City;
			this.REC.Address.State = update.State;
			this.REC.Address.Zip = update.Zip;
			this.REC.Address.Country = update.Country;
			this.REC.Address.Phone = update.Phone;
			this.REC.Address.Mobile = update.Mobile;
			this.REC.Address.Fax = update.Fax;
			this.REC.Address.EMail = update.EMail;
			this.REC.Address.HomePage = update.HomePage;

			this.REC.CustomText1 = update.CustomText1;
			this.REC.CustomText2 = update.CustomText2;
			this.REC.CustomText3 = update.CustomText3;
			this.REC.CustomText4 = update.CustomText4;
			this.REC.CustomText5 = update.CustomText5;

			this.REC.CustomNumber1 = update.CustomNumber1;
			this.REC.CustomNumber2 = update.CustomNumber2;
			this.REC.CustomNumber3 = update.CustomNumber3;
			this.REC.CustomNumber4 = update.CustomNumber4;
			this.REC.CustomNumber5 = update.CustomNumber5;

			this.REC.CustomDate1 = update.CustomDate1;
			this.REC.CustomDate2 = update.CustomDate2;
			this.REC.CustomDate3 = update.CustomDate3;
			this.REC.CustomDate4 = update.CustomDate4;
			this.REC.CustomDate5 = update.CustomDate5;

			// Validated through the setter; this also sets Role, which chooses the default group
			// below.
			this.BillingAccount = update.BillingAccount;

			// A zero group falls back to a setting: AccountGroup for parent accounts,
			// CustomerGroup for subordinates. For example, BillingAccount 17 with GroupID 0 gets
			// CustomerGroup.
			if (update.GroupID == 0)
			{
				if (this.BillingAccount == 0)
				{
					this.GroupID = this.Parent.CH.Settings.Account.AccountGroup;
				}
				else
				{
					this.GroupID = this.Parent.CH.Settings.Account.CustomerGroup;
				}
			}
			else
			{
				this.GroupID = update.GroupID;
			}

			this.RegisterChange(null);
		}

		/// <summary>
		/// Opens an account for editing.
		/// </summary>
		public static borAccountEdit Edit(IBusinessContext ctx, int ID, borAccountEditMode mode)
		{
			// Gets a boAccount for the given context from ObjectFactory and lets it open the
			// account in the requested mode.
			boAccount bo = (boAccount)ObjectFactory.GetObject(typeof(boAccount), ctx);
			return bo.Edit(ID, mode);
		}
	}
}
