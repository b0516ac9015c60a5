using System;
using MELDADEX.APP.BO;
using MELDADEX.RMS.BO;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// What the business objects ask of their context: the user's rights, and the settings and
	/// lookups it keeps.
	/// </summary>
	public class ContextHelper
	{
		private readonly IBusinessContext m_Context;

		public ContextHelper(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.m_Context = ctx;
			this.Dictionary = new ContextLookups(ctx);
			this.CoreDictionary = new CoreLookups(ctx);
		}

		/// <summary>
		/// True when the user holds the right.
		/// </summary>
		public bool AccessOK(string right)
		{
			return this.m_Context.Access.Check(right);
		}

		/// <summary>
		/// The AR lookups, loaded once per context.
		/// </summary>
		public ContextLookups Dictionary { get; private set; }

		/// <summary>
		/// The application's own lookups.
		/// </summary>
		public CoreLookups CoreDictionary { get; private set; }

		/// <summary>
		/// The application's core settings.
		/// </summary>
		public MELDADEX.APP.Core.Shared.CoreSettings CoreSettings { get { return MELDADEX.APP.Core.Shared.AppSettings.Core; } }

		/// <summary>
		/// The settings of the host's mailer.
		/// </summary>
		public MELDADEX.APP.Core.Shared.CommunicationSettings Communication { get { return MELDADEX.APP.Core.Shared.AppSettings.Communication; } }

		/// <summary>
		/// The AR and POS settings of the context.
		/// </summary>
		public SettingsRmsAr Settings { get { return SettingsRmsAr.Get((BusinessContext)this.m_Context); } }

		/// <summary>
		/// The statement settings of the context.
		/// </summary>
		public StatementRmsAr Statement { get { return StatementRmsAr.Get((BusinessContext)this.m_Context); } }
	}

	public class ContextLookups
	{
		private readonly IBusinessContext m_Context;

		internal ContextLookups(IBusinessContext ctx)
		{
			this.m_Context = ctx;
		}

		public loAccountGroup AccountGroups { get { return this.m_Context.Dictionary.Get<loAccountGroup>(); } }
		public loAccountManager AccountManagers { get { return this.m_Context.Dictionary.Get<loAccountManager>(); } }
		public loPaymentTerms PaymentTerms { get { return this.m_Context.Dictionary.Get<loPaymentTerms>(); } }
		public loFinanceCharge FinanceCharges { get { return this.m_Context.Dictionary.Get<loFinanceCharge>(); } }
		public loStatementType StatementTypes { get { return this.m_Context.Dictionary.Get<loStatementType>(); } }
		public loReasonCode ReasonCodes { get { return this.m_Context.Dictionary.Get<loReasonCode>(); } }
	}

	public class CoreLookups
	{
		private readonly IBusinessContext m_Context;

		internal CoreLookups(IBusinessContext ctx)
		{
			this.m_Context = ctx;
		}

		public loNumberSeries NumberSeries { get { return this.m_Context.Dictionary.Get<loNumberSeries>(); } }
		public loTender Tenders { get { return this.m_Context.Dictionary.Get<loTender>(); } }
	}
}
