using System;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Represents the search parameters for the account aging (due date) report.
    /// </summary>
    [Serializable()]
    public class datAccountAging
    {

        public DateTime ClosingDate { get; set; }
        /// <summary>
        /// Overdue keeps accounts with a due balance. Balance keeps accounts with any balance or
        /// due balance. Any other value keeps all accounts.
        /// </summary>
        public AccountAgingInclude Include { get; set; }

        public datAccountAging() { }

    }
}
