using MELDADEX.AR.BO;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Each member has an explicit value. Keep these values when adding or reordering members.
	/// </summary>
	public enum AccountCreateMode
	{
		None = 0,
        Find = 1,
        Create = 2,
        Edit = 3,
    }

    public enum AccountCreateOrigin
	{
		Unknown = 0,
        RMS = 1,
        Optical = 2,
    }

    /// <summary>
    /// Each member has an explicit value, so comparisons against these numbers stay fixed.
    /// </summary>
    public enum AccountAgingInclude
    {
        /// <summary>
        /// Show only accounts with overdue invoices.
        /// </summary>
        Overdue = 0,
        /// <summary>
        /// Show only accounts with a credit or charge balance.
        /// </summary>
        Balance = 1,
        /// <summary>
        /// Show all accounts.
        /// </summary>
        All = 2,
    }
}
