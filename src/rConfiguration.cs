/*
 * Two aggregates gather settings objects from the context's storage, loading each one on first
 * access and keeping it in a field afterwards. SettingsRmsAr covers the account, billing, POS, POS
 * variable, custom field and integration settings. StatementRmsAr covers the dunning notice and
 * e-mail settings. Each aggregate has a static Get that rejects a null context and asks the
 * context for the aggregate itself.
 */
namespace MELDADEX.RMS.AR.BO
{
	public class SettingsRmsAr : MELDADEX.APP.BO.bdoBase
	{
		private MELDADEX.AR.BO.AccountSettings m_Account = null;
		public MELDADEX.AR.BO.AccountSettings Account
		{
			get
			{
				// The cached field is checked first, so Storage.Get runs once per instance. A null
				// result is not cached and is fetched again on the next access. Every property in
				// both classes follows this pattern.
				if (this.m_Account != null) return this.m_Account;
				this.m_Account = this.Context.Storage.Get<MELDADEX.AR.BO.AccountSettings>();
				return this.m_Account;
			}
		}

		private MELDADEX.AR.BO.AccountBillingSettings m_AccountBilling = null;
		public MELDADEX.AR.BO.AccountBillingSettings AccountBilling
		{
			get
			{
				if (this.m_AccountBilling != null) return this.m_AccountBilling;
				this.m_AccountBilling = this.Context.Storage.Get<MELDADEX.AR.BO.AccountBillingSettings>();
				return this.m_AccountBilling;
			}
		}

		private AccountPosSettings m_POS = null;
		public AccountPosSettings POS
		{
			get
			{
				if (this.m_POS != null) return this.m_POS;
				this.m_POS = this.Context.Storage.Get<AccountPosSettings>();
				return this.m_POS;
			}
		}

		private AccountPosVariable m_POSVariable = null;
		public AccountPosVariable POSVariable
		{
			get
			{
				if (this.m_POSVariable != null) return this.m_POSVariable;
				this.m_POSVariable = this.Context.Storage.Get<AccountPosVariable>();
				return this.m_POSVariable;
			}
		}

		private MELDADEX.AR.BO.AccountCustomFields m_CustomFields = null;
		public MELDADEX.AR.BO.AccountCustomFields CustomFields
		{
			get
			{
				if (this.m_CustomFields != null) return this.m_CustomFields;
				this.m_CustomFields = this.Context.Storage.Get<MELDADEX.AR.BO.AccountCustomFields>();
				return this.m_CustomFields;
			}
		}

		private AccountPosIntegration m_Integration = null;
		public AccountPosIntegration Integration
		{
			get
			{
				if (this.m_Integration != null) return this.m_Integration;
				this.m_Integration = this.Context.Storage.Get<AccountPosIntegration>();
				return this.m_Integration;
			}
		}

		public SettingsRmsAr(MELDADEX.APP.BO.IBusinessContext ctx) : base(ctx){}

		public static SettingsRmsAr Get(MELDADEX.APP.BO.BusinessContext ctx)
		{
			// A null context throws ArgumentNullException named "context" rather than failing
			// inside ctx.Get.
			if (ctx == null) throw (new System.ArgumentNullException("context"));
			return ctx.Get<SettingsRmsAr>();
		}
	}

	public class StatementRmsAr : MELDADEX.APP.BO.bdoBase
	{
		private MELDADEX.AR.BO.StatementDunningNotice m_DunningNotice = null;
		public MELDADEX.AR.BO.StatementDunningNotice DunningNotice
		{
			get
			{
				// As with the settings properties, the notice is fetched from storage once and
				// then served from m_DunningNotice.
				if (this.m_DunningNotice != null) return this.m_DunningNotice;
				this.m_DunningNotice = this.Context.Storage.Get<MELDADEX.AR.BO.StatementDunningNotice>();
				return this.m_DunningNotice;
			}
		}

		private MELDADEX.AR.BO.StatementEMailSettings m_EMail = null;
		public MELDADEX.AR.BO.StatementEMailSettings EMail
		{
			get
			{
				if (this.m_EMail != null) return this.m_EMail;
				this.m_EMail = this.Context.Storage.Get<MELDADEX.AR.BO.StatementEMailSettings>();
				return this.m_EMail;
			}
		}

		public StatementRmsAr(MELDADEX.APP.BO.IBusinessContext ctx) : base(ctx){}

		public static StatementRmsAr Get(MELDADEX.APP.BO.BusinessContext ctx)
		{
			// The same null check guards ctx.Get for the statement aggregate.
			if (ctx == null) throw (new System.ArgumentNullException("context"));
			return ctx.Get<StatementRmsAr>();
		}
	}
}
