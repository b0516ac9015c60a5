/*
 * Holds the receivables configuration as three encoded settings blocks read from and written to
 * system app data: general account settings, billing settings and POS integration settings. Load
 * must run before any property is used. It creates the settings objects, decodes stored text into
 * them and builds the group, statement type and number series lookups from the loaded IDs. Setters
 * register a change under a section number (0 general, 1 billing, 3 POS). Save writes back only
 * the changed sections and then resets the matching storage key.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.Resources;
using MELDADEX.AR.BO;
using MELDADEX.RMS.BO;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.AR.BO {

	public class boConfiguration : boBaseObject<aoSysAppData> {
	

		readonly public ContextHelper CH;
		datAccountSettings settings;
		MELDADEX.AR.BO.datAccountBillingSettings billing;
		datAccountPosIntegration posIntegration;
		/// <summary>
		/// Unlike the other fields, this comes from AccountPosIntegration.Get rather than from app
		/// data, and it is fetched only on the first Load, so a later Load does not refresh it.
		/// </summary>
		recAccountPosIntegration posInstalled;
		lomAccountGroup accountGroups;
		lomAccountGroup customerGroups;
		lomNumberSeries numberSeries;
		lomStatementType statementTypes;

		
		public boConfiguration(IBusinessContext ctx) : base(ctx) {
			CH = new ContextHelper(Context);
			// The account and customer group lookups read the same AccountGroups dictionary; they
			// differ only in which settings field they are built from.
			accountGroups = new lomAccountGroup(delegate() { return CH.Dictionary.AccountGroups; });
			customerGroups = new lomAccountGroup(delegate() { return CH.Dictionary.AccountGroups; });
			statementTypes = new lomStatementType(delegate() { return CH.Dictionary.StatementTypes; });
			numberSeries = new lomNumberSeries(delegate() { return CH.CoreDictionary.NumberSeries; });
		}

		public override bool AccessOK(AccessTokenType access) {
			// Read access needs right 50.00; every other access type needs 50.10.10.
			return (access == AccessTokenType.Read) ? CH.AccessOK("50.00") : CH.AccessOK("50.10.10");
		}

		// ------------------------------------------------------------

		public void Load() {

			recSysAppData rec;

			// load settings
			settings = new datAccountSettings();
			rec = GetAppData(AccountSettings.KEY);
			// With no stored record, the settings keep their constructed defaults, and the lookups
			// below are built from those defaults.
			if (rec != null) settings.Decode(rec.Text);
			accountGroups.Build(settings.AccountGroup);
			customerGroups.Build(settings.CustomerGroup);
			statementTypes.Build(settings.StatementType);
			numberSeries.Build(settings.NumberSeries);

			// load settings for billing...
			billing = new datAccountBillingSettings();
			rec = GetAppData(AccountBillingSettings.KEY);
			if (rec != null) billing.Decode(rec.Text);

			// account POS integration...
			posIntegration = new datAccountPosIntegration();
			rec = GetAppData(AccountPosIntegration.KEY);
			if (rec != null) posIntegration.Decode(rec.Text);
			
			if (posInstalled == null) posInstalled = AccountPosIntegration.Get(base.Context);

			AcceptChanges();
		}

		public void Save() {

			recSysAppData rec;

			// --Account General Settings--
			if (GetDataStatus(0)) {
				rec = new recSysAppData(settings.Encode());
				SetAppData(AccountSettings.KEY, rec);
				base.Context.Storage.Reset(AccountSettings.KEY);
			}

			if (GetDataStatus(1)) {
				rec = new recSysAppData(billing.Encode());
				SetAppData(AccountBillingSettings.KEY, rec);
				base.Context.Storage.Reset(AccountBillingSettings.KEY);				
			}

			if (GetDataStatus(3)) {
				rec = new recSysAppData(posIntegration.Encode());
				SetAppData(AccountPosIntegration.KEY, rec);
				base.Context.Storage.Reset(AccountPosIntegration.KEY);				
			}

			AcceptChanges();
		}

		private recSysAppData GetAppData(int code) {
			// The integer key is encoded with ParamEncoder, the same encoding SetAppData uses, so
			// reads and writes address the same entry.
			return (recSysAppData)BaseGet(ParamEncoder.EncodeKey(code));
		}

		private void SetAppData(int code, recSysAppData rec) {
			if (rec == null) throw new ArgumentNullException("rec");
			BasePost(rec, ParamEncoder.EncodeKey(code),"U");
		}

		// ------------------------------------------------------------ data properties

		public int AccountGroupID {
			get { return settings.AccountGroup; }
			// The ID and Code setters both go through Resolve and SetAccountGroup, so the settings
			// always store the group as the ID that Load returns, whichever form the caller gives.
			set { SetAccountGroup(accountGroups.Resolve(value)); }
		}

		public string AccountGroupCode {
			get { return accountGroups.GetCode(settings.AccountGroup); }
			set { SetAccountGroup(accountGroups.Resolve(value)); }
		}

		public string AccountGroupName { get { return accountGroups.GetName(settings.AccountGroup); } }

		private void SetAccountGroup(lorAccountGroup value) {
			settings.AccountGroup = accountGroups.Load(value);
			// Group, number series and statement type changes all mark section 0, which Save
			// writes as the general settings.
			RegisterChange(0, "AccountGroupID");
		}
		
		// Customer Accounts ......................
		
		
		public int CustomerGroupID {
			get { return settings.CustomerGroup; }
			set { SetCustomerGroup(customerGroups.Resolve(value)); }
		}

		public string CustomerGroupCode {
			get { return customerGroups.GetCode(settings.CustomerGroup); }
			set { SetCustomerGroup(customerGroups.Resolve(value)); }
		}

		public string CustomerGroupName { get { return customerGroups.GetName(settings.CustomerGroup); } }

		private void SetCustomerGroup(lorAccountGroup value) {
			settings.CustomerGroup = customerGroups.Load(value);
			RegisterChange(0, "CustomerGroupID");
		}
		
		// -- Number Series Properties --
		public int NumberSeries {
			get { return settings.NumberSeries; }
			set { SetNumberSeries(numberSeries.Resolve(value)); }
		}

		public string NumberSeriesCode {
			get { return numberSeries.GetCode(settings.NumberSeries); }
			set { SetNumberSeries(numberSeries.Resolve(value)); }
		}

		public string NumberSeriesName { get { return numberSeries.GetName(settings.NumberSeries); } }

		private void SetNumberSeries(lorNumberSeries value) {
			settings.NumberSeries = numberSeries.Load(value);
			RegisterChange(0, "NumberSeries");
		}
		
		public int StatementType {
			get { return settings.StatementType; }
			set { SetStatementType(statementTypes.Resolve(value)); }
		}

		public string StatementTypeCode {
			get { return statementTypes.GetCode(settings.StatementType); }
			set { SetStatementType(statementTypes.Resolve(value)); }
		}

		public string StatementTypeName { get { return statementTypes.GetName(settings.StatementType); } }

		private void SetStatementType(lorStatementType value) {
			settings.StatementType = statementTypes.Load(value);
			RegisterChange(0, "StatementType");
		}
		
		public bool UseRmsNumber {
			get { return settings.UseRmsNumber; }
			set { settings.UseRmsNumber = value; RegisterChange(0, "UseRmsNumber"); }
		}

		public int CustomField {
			get { return settings.CustomField; }
			set {
				// Only 0 through 5 are accepted; for example, 6 or -1 throws before the setting
				// changes.
				if (value < 0 || value > 5) throw new ValidationException(ResAppText.ValueInvalid());
				settings.CustomField = value; RegisterChange(0, "CustomField");
			}
		}

		// -billing closing day-
		public int ClosingDayOfMonth {
			get { return billing.ClosingDayOfMonth; }
			// There is no range check here; any integer is stored and marks section 1 for Save.
			set { billing.ClosingDayOfMonth = value; RegisterChange(1, "ClosingDayOfMonth"); }
		}

		#region POS integration

		public bool OpticalIntegration {
			get { return posIntegration.Optical; }
			set { posIntegration.Optical = value; RegisterChange(3, "OpticalIntegration"); }
		}

		/// <summary>
		/// Reads posInstalled, which Load sets, so this must be read after Load.
		/// </summary>
		public bool OpticalInstalled { get { return posInstalled.Optical; } }

		#endregion


	}
}
