/*
 * Builds one row of the account aging report from an account and its optional aging record. The
 * constructor copies the four due amounts into a fixed array. The balance properties then derive
 * the due, not-due and available-credit figures from that array and from the account's nullable
 * balance.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;
using System;

namespace MELDADEX.RMS.AR.BO
{

    /// <summary>
    /// Record structure used within the account aging (due date) report.
    /// </summary>
    /// <seealso cref="rorAccountBase"/>
    /// <seealso cref="roAccountAging"/>
    public class rorAccountAging : rorAccountBase
    {

        // Header report instance
        private readonly rohAccountAging mHeader;
        // Account document
        private readonly MELDADEX.AR.DB.dorAccountBase mRecord;
        /// <summary>
        /// Stays all zeros when no aging record is passed, so the whole balance of that account
        /// reads as not due.
        /// </summary>
        private decimal[] mDueArray = new decimal[4];

        internal rorAccountAging(rohAccountAging header, MELDADEX.AR.DB.dorAccountBase rec, MELDADEX.AR.DB.recAccountAging age) 
        {

            if (header == null)
                throw new ArgumentNullException("header");
            if (rec == null)
                throw new ArgumentNullException("record");
            this.mHeader = header;
            this.mRecord = rec;
            if (age != null)
            {
                this.mDueArray[0] = age.Due1;
                this.mDueArray[1] = age.Due2;
                this.mDueArray[2] = age.Due3;
                this.mDueArray[3] = age.Due4;
            }

        }

        public bool HasBalance { get { return this.mRecord.Balance.HasValue ? this.mRecord.Balance.Value != decimal.Zero : false; } }

        public decimal Balance { get { return base.NotNull(this.mRecord.Balance); } }

        public decimal CreditLimit { get { return this.mRecord.CreditLimit; } }

        /// <summary>
        /// With no balance, the whole credit limit is available; for example, a limit of 1000 and a
        /// balance of 250 give 750.
        /// </summary>
        public decimal AvailableCredit { get { return this.mRecord.Balance.HasValue ? this.mRecord.CreditLimit - this.mRecord.Balance.Value : this.mRecord.CreditLimit; } }

        /// <summary>
        /// roAccountAging's Overdue filter depends on this. Period amounts that net to zero, such
        /// as 100 and -100, count as no balance due.
        /// </summary>
        public bool HasBalanceDue { get { return this.BalanceDue != decimal.Zero; } }

        /// <summary>
        /// Gets the total due balance since it is due for payment on the report's closing date.
        /// </summary>
        public decimal BalanceDue { get { return this.mDueArray[0] + this.mDueArray[1] + this.mDueArray[2] + this.mDueArray[3]; } }

        /// <summary>
        /// Example: a balance of 500 with dues of 100, 50, 0 and 0 gives a BalanceDue of 150 and a
        /// BalanceNotDue of 350.
        /// </summary>
        public decimal BalanceNotDue { get { return this.Balance - this.BalanceDue; } }
            
        public decimal BalanceDuePeriod1 { get { return this.mDueArray[0]; } }
        public decimal BalanceDuePeriod2 { get { return this.mDueArray[1]; } }
        public decimal BalanceDuePeriod3 { get { return this.mDueArray[2]; } }
        public decimal BalanceDuePeriod4 { get { return this.mDueArray[3]; } }

        /// <summary>
        /// Overridden.
        /// </summary>
        protected override MELDADEX.AR.DB.dorAccountBase DOR { get { return this.mRecord; } }

        /// <summary>
        /// Overridden.
        /// </summary>
        protected override ContextHelper CH { get { return this.mHeader.CH; } }

    }
}
