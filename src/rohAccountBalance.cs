using MELDADEX.APP.Common;
using MELDADEX.RMS.BO;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Report object header for the account balance report.
    /// </summary>
    /// <seealso cref="roAccountBalance"/>
    public class rohAccountBalance : rohBaseAr
    {

        /// <summary>
        /// Include is the first REPORT_INCLUDE option text only when AllAccounts is set, and null
        /// otherwise.
        /// </summary>
        private readonly roAccountBalance mRO;

        /// <summary>
        /// Initializes a new instance of the <see cref="rohAccountBalance"/> class.
        /// </summary>
        /// <param name="ro">A reference to the report object.</param>
        public rohAccountBalance(roAccountBalance ro) : base(ro) { this.mRO = ro; }

        /// <summary>
        /// Gets the optional account filter text.
        /// </summary>
        public string Include { get { return this.mRO.AllAccounts ? OptionText.GetText(roAccountBalance.REPORT_INCLUDE, 1) : null; } }

    }
}
