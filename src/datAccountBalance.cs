using System;
using MELDADEX.APP.BO;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{

    /// <summary>
    /// Represents the search parameters for the account balance report.
    /// </summary>
    [Serializable()]
    public class datAccountBalance
    {

        /// <summary>
        /// Gets or sets a value that indicates to include all accounts.
        /// </summary>
        public bool AllAccounts { get; set; }

        /// <summary>
        /// AllAccounts defaults to false, so a new instance lists only accounts with a non-zero
        /// balance.
        /// </summary>
        public datAccountBalance() { }

    }
}
