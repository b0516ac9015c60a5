using MELDADEX.APP.BO;

namespace MELDADEX.RMS.BO
{
	/// <summary>
	/// The header of a report: the context it runs in and the company it is printed for.
	/// </summary>
	public class rohBase
	{
		public rohBase(BusinessContext ctx)
		{
			this.Context = ctx;
			this.Company = new rorCompanyInformation();
		}

		public rohBase(roBase ro) : this(ro.Context)
		{
		}

		public BusinessContext Context { get; private set; }

		/// <summary>
		/// The company block that the host's report viewer prints on the report.
		/// </summary>
		public rorCompanyInformation Company { get; private set; }
	}

	/// <summary>
	/// The company a report is printed for; the host's report viewer fills it in from the store's
	/// own configuration when it renders the report.
	/// </summary>
	public class rorCompanyInformation
	{
	}
}
