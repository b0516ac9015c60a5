using MELDADEX.RMS.BO;
using System;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Report object header for the account aging (due date)report.
    /// </summary>
    public class rohAccountAging : rohBaseAr
    {

        /// <summary>
        /// ClosingDate and Include are read from the report object at the time they are accessed.
        /// Include is null for Overdue; otherwise it is the REPORT_INCLUDE option text for the
        /// chosen value.
        /// </summary>
        private readonly roAccountAging mRO;

        /// <summary>
        /// Initializes a new instance of the <see cref="rohAccountAging"/> class.
        /// </summary>
        /// <param name="ro">A reference to the report object.</param>
        public rohAccountAging(roAccountAging ro) : base(ro) { this.mRO = ro; }

        /// <summary>
        /// Gets the report closing date or period.
        /// </summary>
        public DateTime ClosingDate { get { return this.mRO.ClosingDate; } }

        /// <summary>
        /// Gets the account record filter text.
        /// </summary>
        public string Include { get { return this.mRO.Include == AccountAgingInclude.Overdue ? null : APP.Common.OptionText.GetText(roAccountAging.REPORT_INCLUDE, this.mRO.Include); } }

    }
}
