using MELDADEX.APP.BO;
using MELDADEX.AR.BO;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.RMS.DB;
using System;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
	/// A class for entry of account journals
	/// </summary>
    public class boAccountJournal : boBaseRecord<borAccountJournal, dorAccountJournal, aoAccountJournal>
    {
        private boAccount m_Account;
        private int m_StoreID;
        /// <summary>
        /// Constructor
        /// </summary>
        public boAccountJournal(IBusinessContext ctx) : this(ctx, 0) { }

        /// <summary>
        /// Constructor
        /// </summary>
        public boAccountJournal(IBusinessContext ctx, int storeID)
            : base(ctx)
        {
            CH = new ContextHelper(base.Context);
            // The single-argument constructor passes a store ID of 0.
            m_StoreID = storeID;
        }

        /// <summary>
        /// Store ID
        /// </summary>
        public int StoreID { get { return m_StoreID; } }

        /// <summary>
        /// Context helper
        /// </summary>
        public readonly ContextHelper CH;

        /// <summary>
        /// Account business object
        /// </summary>
        public boAccount Account { get { return (m_Account == null) ? (m_Account = new boAccount(Context)) : m_Account; } }

        /// <summary>
        /// Initializes a new journal entry for edit
        /// </summary>
        /// <returns>Journal entry</returns>
        public borAccountJournal Init() { return new borAccountJournal(this); }

        /// <summary>
        /// Initializes a new journal entry for edit based on the specified account journal batch
        /// </summary>
        /// <param name="batch">Account journal batch</param>
        /// <param name="indirect">True if indirect, otherwise false</param>
        /// <returns>Journal entry</returns>
        public borAccountJournal Init(boAccountJournalBatch batch, bool indirect)
        {
            if (batch == null) { throw new ArgumentNullException("batch", "Invalid batch."); }
            return new borAccountJournal(this).AttachBatch(batch, indirect);
        }

        /// <summary>
        /// Apply account journal
        /// </summary>
        /// <param name="ID">Account ledger ID</param>
        /// <returns>Unapplied credit</returns>
        public borAccountJournal Apply(int ID)
        {
            borAccountLedger ala = borAccountLedger.Get(Context, ID);
            // Only open ledger entries can be applied; a missing or closed entry returns null.
            return (ala != null && ala.Open) ? new borAccountJournal(this, borAccountJournalMode.Apply, ala) : null;
        }

        /// <summary>
        /// Unapply account journal
        /// </summary>
        /// <param name="ID">Account ledger detail ID</param>
        /// <returns>Unapplied credit</returns>
        public borAccountJournal Unapply(int ID)
        {
            boAccountLedger bo = new boAccountLedger(Context);
            borAccountLedgerDetail ald = bo.GetDetail(ID);
            // Only application details that have not already been unapplied can be unapplied;
            // anything else yields null rather than an exception.
            if (ald == null || ald.DetailType != AccountLedgerDetailType.Application || ald.UnapplyEntryID != 0)
            {
                return null;
            }
            // When this detail points to another application, the journal is built from that
            // linked detail, which must pass the same checks again.
            if (ald.AppliedEntryID != 0)
            {
                ald = bo.GetDetail(ald.AppliedEntryID);
            }
            if (ald == null || ald.DetailType != AccountLedgerDetailType.Application || ald.UnapplyEntryID != 0)
            {
                return null;
            }
            // The ledger entry comes from the resolved detail, not from the detail first
            // requested.
            borAccountLedger ala = bo.Get(ald.LedgerEntryID);
            return (ala == null) ? null : new borAccountJournal(this, borAccountJournalMode.Unapply, ala, ald);
        }

        /// <summary>
        /// Undo account journal
        /// </summary>
        /// <param name="ID">Account ledger ID</param>
        /// <returns></returns>
        public borAccountJournal Undo(int ID)
        {
            borAccountLedgerEdit ale = borAccountLedgerEdit.Edit(Context, ID);
            if (ale == null) { return null; }
            // The undo check runs before the journal is created, so no Undo journal is built for
            // an entry that fails it.
            ale.TestUndo();
            return new borAccountJournal(this, borAccountJournalMode.Undo, ale);
        }

        /// <summary>
        /// Posts an account journal
        /// </summary>
        /// <param name="journal">Account journal</param>
        internal void Post(borAccountJournal journal)
        {
            string type = null;
            switch (journal.Mode)
            {
                case borAccountJournalMode.Undo:
                    type = "R";
                    break;
                case borAccountJournalMode.Unapply:
                    type = "U";
                    break;
            }
            // Modes other than Undo and Unapply, such as Apply, reach PostCore with a null type
            // code.
            PostCore(journal, type);
        }
        /// <summary>
        /// Rounds an amount
        /// </summary>
        /// <param name="amount">Amount to be rounded</param>
        /// <returns>Rounded amount</returns>
        public decimal RoundAmount(decimal amount) { return Math.Round(amount, this.CH.CoreSettings.General.Rounding.Amount); }
    }
}
