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

	/// <summary>
	/// Settings are kept in three app data blocks: 101100001 (general), 101100002 (billing) and
	/// 101110005 (POS integration). Change groups 0, 1 and 3 mark which block is dirty, so Save
	/// writes only those blocks.
	/// </summary>
	public class boConfiguration : boBaseObject<aoSysAppData> {
	

		readonly public ContextHelper CH;
		datAccountSettings fm;
		MELDADEX.AR.BO.datAccountBillingSettings fn;
		datAccountPosIntegration fo;
		recAccountPosIntegration fp;
		lomAccountGroup fq;
		lomAccountGroup fr;
		lomNumberSeries fs;
		lomStatementType ft;

		
		public boConfiguration(IBusinessContext ctx) : base(ctx) {
			CH = new ContextHelper(Context);
			// The account and customer group resolvers read the same dictionary. Each is built in
			// Load from its own stored ID.
			fq = new lomAccountGroup(delegate() { return CH.Dictionary.AccountGroups; });
			fr = new lomAccountGroup(delegate() { return CH.Dictionary.AccountGroups; });
			ft = new lomStatementType(delegate() { return CH.Dictionary.StatementTypes; });
			fs = new lomNumberSeries(delegate() { return CH.CoreDictionary.NumberSeries; });
		}

		public override bool AccessOK(AccessTokenType access) {
			// Reading requires right 50.00; any other access requires 50.10.10.
			return (access == AccessTokenType.Read) ? CH.AccessOK("50.00") : CH.AccessOK("50.10.10");
		}

		// ------------------------------------------------------------

		public void Load() {

			recSysAppData rec;

			// load settings
			fm = new datAccountSettings();
			rec = GetAppData(101100001);
			// When no app data is stored, the settings keep the defaults of a new object.
			if (rec != null) fm.Decode(rec.Text);
			// Resolvers are built after decoding so they start from the stored IDs.
			fq.Build(fm.AccountGroup);
			fr.Build(fm.CustomerGroup);
			ft.Build(fm.StatementType);
			fs.Build(fm.NumberSeries);

			// load settings for billing...
			fn = new datAccountBillingSettings();
			rec = GetAppData(101100002);
			if (rec != null) fn.Decode(rec.Text);

			// account POS integration...
			fo = new datAccountPosIntegration();
			rec = GetAppData(101110005);
			if (rec != null) fo.Decode(rec.Text);
			
			// The installed state is fetched once per instance; later Loads keep the first value.
			// OpticalInstalled needs Load to have run.
			if (fp == null) fp = AccountPosIntegration.Get(base.Context);

			// Clears the change flags so freshly loaded values are not written back by Save.
			AcceptChanges();
		}

		public void Save() {

			recSysAppData rec;

			// --Account General Settings--
			if (GetDataStatus(0)) {
				rec = new recSysAppData(fm.Encode());
				SetAppData(101100001, rec);
				// The context storage entry for this code is reset right after each write, so
				// later reads pick up the new block.
				base.Context.Storage.Reset(101100001);
			}

			if (GetDataStatus(1)) {
				rec = new recSysAppData(fn.Encode());
				SetAppData(101100002, rec);
				base.Context.Storage.Reset(101100002);				
			}

			if (GetDataStatus(3)) {
				rec = new recSysAppData(fo.Encode());
				SetAppData(101110005, rec);
				base.Context.Storage.Reset(101110005);				
			}

			AcceptChanges();
		}

		private recSysAppData GetAppData(int code) {
			return (recSysAppData)BaseGet(ParamEncoder.EncodeKey(code));
		}

		private void SetAppData(int code, recSysAppData rec) {
			if (rec == null) throw new ArgumentNullException("rec");
			BasePost(rec, ParamEncoder.EncodeKey(code),"U");
		}

		// ------------------------------------------------------------ data properties

		public int AccountGroupID {
			get { return fm.AccountGroup; }
			// Setters go through Resolve: zero or blank clears the group, and an unknown value
			// throws before any change is registered.
			set { SetAccountGroup(fq.Resolve(value)); }
		}

		public string AccountGroupCode {
			get { return fq.GetCode(fm.AccountGroup); }
			set { SetAccountGroup(fq.Resolve(value)); }
		}

		public string AccountGroupName { get { return fq.GetName(fm.AccountGroup); } }

		private void SetAccountGroup(lorAccountGroup value) {
			fm.AccountGroup = fq.Load(value);
			RegisterChange(0, "AccountGroupID");
		}
		
		// Customer Accounts ......................
		
		
		public int CustomerGroupID {
			get { return fm.CustomerGroup; }
			set { SetCustomerGroup(fr.Resolve(value)); }
		}

		public string CustomerGroupCode {
			get { return fr.GetCode(fm.CustomerGroup); }
			set { SetCustomerGroup(fr.Resolve(value)); }
		}

		public string CustomerGroupName { get { return fr.GetName(fm.CustomerGroup); } }

		private void SetCustomerGroup(lorAccountGroup value) {
			fm.CustomerGroup = fr.Load(value);
			RegisterChange(0, "CustomerGroupID");
		}
		
		// -- Number Series Properties --
		public int NumberSeries {
			get { return fm.NumberSeries; }
			set { SetNumberSeries(fs.Resolve(value)); }
		}

		public string NumberSeriesCode {
			get { return fs.GetCode(fm.NumberSeries); }
			set { SetNumberSeries(fs.Resolve(value)); }
		}

		public string NumberSeriesName { get { return fs.GetName(fm.NumberSeries); } }

		private void SetNumberSeries(lorNumberSeries value) {
			fm.NumberSeries = fs.Load(value);
			RegisterChange(0, "NumberSeries");
		}
		
		public int StatementType {
			get { return fm.StatementType; }
			set { SetStatementType(ft.Resolve(value)); }
		}

		public string StatementTypeCode {
			get { return ft.GetCode(fm.StatementType); }
			set { SetStatementType(ft.Resolve(value)); }
		}

		public string StatementTypeName { get { return ft.GetName(fm.StatementType); } }

		private void SetStatementType(lorStatementType value) {
			fm.StatementType = ft.Load(value);
			RegisterChange(0, "StatementType");
		}
		
		public bool UseRmsNumber {
			get { return fm.UseRmsNumber; }
			set { fm.UseRmsNumber = value; RegisterChange(0, "UseRmsNumber"); }
		}

		public int CustomField {
			get { return fm.CustomField; }
			set {
				// Allowed range is 0 to 5 inclusive. For example, 6 or -1 throws and leaves the
				// stored value unchanged.
				if (value < 0 || value > 5) throw new ValidationException(ResAppText.ValueInvalid());
				fm.CustomField = value; RegisterChange(0, "CustomField");
			}
		}

		// -billing closing day-
		public int ClosingDayOfMonth {
			get { return fn.ClosingDayOfMonth; }
			// Group 1 marks the billing block for Save.
			set { fn.ClosingDayOfMonth = value; RegisterChange(1, "ClosingDayOfMonth"); }
		}

		#region POS integration

		public bool OpticalIntegration {
			get { return fo.Optical; }
			// Group 3 marks the POS integration block for Save.
			set { fo.Optical = value; RegisterChange(3, "OpticalIntegration"); }
		}

		public bool OpticalInstalled { get { return fp.Optical; } }

		#endregion


	}
}
