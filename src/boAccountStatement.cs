/*
 * Lists account statements read-only, allowing only the List access, which needs its own
 * permission token. Each row wraps one dorAccountStatement and exposes its fields unchanged,
 * except that a finance charge ID or print count of 0 comes back as null. The table layout comes
 * from tsAccountStatement, built without the context.
 */
using System;
using MELDADEX.RMS.Common;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Collection of borAccountStatement objects.
    /// </summary>
    public class boAccountStatementList : boListView<borAccountStatement, dorAccountStatement, aoAccountStatement>
    {
        #region Constructor

        /// <summary>
        /// Built once from the business context and used by AccessOK for the single list
        /// permission.
        /// </summary>
        public readonly ContextHelper CH;

        //---------------------------------------------------------------------
        public boAccountStatementList(IBusinessContext ctx)
            : base(ctx)
        {
            CH = new ContextHelper(Context);
        }

        #endregion

        #region boBase

        //---------------------------------------------------------------------
        public override bool AccessOK(AccessTokenType access)
        {
            // Only List is checked against a token. Every other access value, including any update
            // or delete request, returns false.
            switch (access)
            {
                case AccessTokenType.List: return (CH.AccessOK("10.90.01"));
            }
            return false;
        }

        #endregion

        #region boListCore

        /// <summary>
        /// The layout is built without the business context, unlike the account list.
        /// </summary>
        protected override rrTable GetTable() { return (tsAccountStatement.Build()); }

        #endregion

        #region boListView

        /// <summary>
        /// Each row gets this list as its parent, which the row constructor requires.
        /// </summary>
        protected override borAccountStatement CreateRec(dorAccountStatement dor) { return (new borAccountStatement(this, dor)); }

        #endregion

    }

    /// <summary>
    /// Account Statement Business Object.
    /// </summary>
    public class borAccountStatement : borBaseRO<dorAccountStatement>, borAccountStatementBase, IRecord
    {
        #region Data Members

        /// <summary>
        /// The list that created this row, set once in the constructor and never null.
        /// </summary>
        boAccountStatementList m_Owner;

        #endregion

        #region Constructor

        internal borAccountStatement(boAccountStatementList parent, dorAccountStatement rec)
        {
            // A null parent throws before RecordInit, so a row never exists without an owner.
            if (parent == null) throw new ArgumentNullException("parent");
            m_Owner = parent;
            // RecordInit sets REC, which every property below reads.
            RecordInit(rec);
        }

        #endregion

        #region rbInfo

        //---------------------------------------------------------------------
        public override int ID { get { return REC.ID; } }

        //---------------------------------------------------------------------
        public int AccountID { get { return REC.AccountID; } }

        //---------------------------------------------------------------------
        public int Number { get { return REC.Number; } }

        //---------------------------------------------------------------------
        public DateTime ClosingDate { get { return REC.ClosingDate; } }

        //---------------------------------------------------------------------
        public decimal ClosingBalance { get { return REC.ClosingBalance; } }

        //---------------------------------------------------------------------
        public DateTime? PreviousDate { get { return REC.PreviousDate; } }
        
        //---------------------------------------------------------------------
        public bool Voided { get { return REC.Voided; } }

        //---------------------------------------------------------------------
        public int? FinChargeID { get { return (REC.FinChargeID == 0 ? null : (int?)REC.FinChargeID); } }
        
        //---------------------------------------------------------------------
        public decimal? FinChargeAmount { get { return REC.FinChargeAmount; } }

        //---------------------------------------------------------------------
        public int? PrintCount { get { return (REC.PrintCount == 0 ? null : (int?)REC.PrintCount); } }
        
        #endregion

        #region IRecord

        //---------------------------------------------------------------------
        public int UserID { get { return REC.UserID; } }

        //---------------------------------------------------------------------
        public DateTime LastUpdated { get { return REC.LastUpdated; } }

        #endregion

    }
}
