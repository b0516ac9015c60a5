using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO
{

    /// <summary>
    /// Record structure used within the account balance report.
    /// </summary>
    /// <seealso cref="rorAccountBase"/>
    /// <seealso cref="roAccountBalance"/>
    public partial class rorAccountBalance : rorAccountBase
    {

        // Header report instance
        private readonly rohAccountBalance mHeader;
        // Account document
        private readonly MELDADEX.AR.DB.dorAccountBase mRecord;

        /// <summary>
        /// Both arguments are required, and a null one throws ArgumentNullException. The shared
        /// account fields come through the base class via DOR, and the header supplies CH.
        /// </summary>
        internal rorAccountBalance(rohAccountBalance header, MELDADEX.AR.DB.dorAccountBase rec) 
        {

            if (header == null)
                throw new ArgumentNullException("header");
            if (rec == null)
                throw new ArgumentNullException("record");
            this.mHeader = header;
            this.mRecord = rec;

        }

        #region Overrides

        /// <summary>
        /// Overridden.
        /// </summary>
        protected override MELDADEX.AR.DB.dorAccountBase DOR { get { return this.mRecord; } }
        
        /// <summary>
        /// Overridden.
        /// </summary>
        protected override ContextHelper CH { get { return this.mHeader.CH; } }

        #endregion
        
    }
}
