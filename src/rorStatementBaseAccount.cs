/*
 * Presents an account record as the account part of a statement. Most properties read straight
 * from the wrapped dorAccount. The DOR and CH overrides give the base class the record and the
 * context helper of the shared header. Both must be non-null at construction.
 */
using System;
using MELDADEX.AR.DB;
using MELDADEX.AR.BO;
using MELDADEX.APP.Common;
using MELDADEX.RMS.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.RMS.BO;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.AR.BO
{
    public class rorStatementBaseAccount : rorAccountBase
    {
        /// <summary>
        /// The shared header; only its context helper is used here, to supply CH.
        /// </summary>
        private readonly rohBaseAr entity;

        /// <summary>
        /// Every field property below reads from this record, so its values are the ones loaded
        /// when the statement was generated.
        /// </summary>
        private dorAccount dlsACC;

        internal rorStatementBaseAccount(rohBaseAr header, dorAccount dor)
        {
            if (header == null)
                throw new ArgumentNullException("header");
            if (dor == null)
                throw new ArgumentNullException("record");

            this.entity = header;
            this.dlsACC = dor;
        }


        #region Fields

        /// <summary>
        /// Read by rorStatementBase.AvailableCredit, which subtracts the statement's closing
        /// balance.
        /// </summary>
        public decimal CreditLimit { get { return dlsACC.CreditLimit; } }

        public DateTime DateOpened { get { return dlsACC.DateOpened; } }
        public DateTime? LastActivity { get { return dlsACC.LastActivity; } }

        public string Notes { get { return dlsACC.Notes; } }

        public string CustomText1 { get { return dlsACC.CustomText1; } }
        public string CustomText2 { get { return dlsACC.CustomText2; } }
        public string CustomText3 { get { return dlsACC.CustomText3; } }
        public string CustomText4 { get { return dlsACC.CustomText4; } }
        public string CustomText5 { get { return dlsACC.CustomText5; } }
        public double CustomNumber1 { get { return dlsACC.CustomNumber1; } }
        public double CustomNumber2 { get { return dlsACC.CustomNumber2; } }
        public double CustomNumber3 { get { return dlsACC.CustomNumber3; } }
        public double CustomNumber4 { get { return dlsACC.CustomNumber4; } }
        public double CustomNumber5 { get { return dlsACC.CustomNumber5; } }
        public DateTime? CustomDate1 { get { return dlsACC.CustomDate1; } }
        public DateTime? CustomDate2 { get { return dlsACC.CustomDate2; } }
        public DateTime? CustomDate3 { get { return dlsACC.CustomDate3; } }
        public DateTime? CustomDate4 { get { return dlsACC.CustomDate4; } }
        public DateTime? CustomDate5 { get { return dlsACC.CustomDate5; } }

        /// <summary>
        /// Gives the base class the same record the properties here read.
        /// </summary>
        protected override dorAccountBase DOR { get { return dlsACC; } }


        protected override ContextHelper CH
        {
            get { return this.entity.CH; }
        }

        #endregion
    }
}
