using System;
using System.Collections.Generic;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// The detail lines of an editable ledger entry. The entry's totals are the sums of these
    /// lines; each movement of the entry (opening, application, unapply, undo) adds a line.
    /// </summary>
    public class bocAccountLedgerDetailEdit : bocBase<borAccountLedgerDetailEdit, dorAccountLedgerDetail>
    {
        private readonly borAccountLedgerEdit parent;

        internal bocAccountLedgerDetailEdit(borAccountLedgerEdit parent) : base()
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
        }

        internal bocAccountLedgerDetailEdit(borAccountLedgerEdit parent, dorAccountLedgerDetail[] detail) : this(parent)
        {
            this.Load(detail);
        }

        /// <summary>
        /// Takes the lines read or saved. A line already held keeps its object, so an ID read
        /// from it after a save is the saved ID.
        /// </summary>
        internal void Load(dorAccountLedgerDetail[] detail)
        {
            List<borAccountLedgerDetailEdit> held = new List<borAccountLedgerDetailEdit>(this);
            this.List.Clear();
            if (detail == null) return;
            foreach (dorAccountLedgerDetail dor in detail)
            {
                borAccountLedgerDetailEdit bor = held.Find(h => h.Record == dor || (dor.ID != 0 && h.ID == dor.ID));
                if (bor == null) bor = new borAccountLedgerDetailEdit(this, dor);
                else bor.Take(dor);
                this.AddCore(bor);
            }
        }

        /// <summary>
        /// The records of all lines, for the save.
        /// </summary>
        internal dorAccountLedgerDetail[] PackRecords()
        {
            return this.Pack(true);
        }

        public borAccountLedgerDetailEdit Get(int detailID)
        {
            foreach (borAccountLedgerDetailEdit d in this)
                if (d.ID == detailID) return d;
            return null;
        }

        private borAccountLedgerDetailEdit Add(AccountLedgerDetailType type, DateTime postingDate, string reference, decimal amount, decimal amountLCY, decimal amountACY)
        {
            dorAccountLedgerDetail dor = new dorAccountLedgerDetail();
            dor.RecState = DataRecState.New;
            dor.DetailType = type;
            dor.PostingDate = postingDate;
            dor.Reference = reference;
            dor.Amount = amount;
            dor.AmountLCY = amountLCY;
            dor.AmountACY = amountACY;
            dor.AuditEntryID = this.parent.AuditEntryID;
            borAccountLedgerDetailEdit bor = new borAccountLedgerDetailEdit(this, dor);
            this.AddCore(bor);
            return bor;
        }

        /// <summary>
        /// An opening line on the entry's date: the main line is an invoice (a positive amount)
        /// or a payment; the other is the part of the balance beyond the amount.
        /// </summary>
        internal void AddOpening(bool main, decimal amount, decimal amountLCY, decimal amountACY)
        {
            AccountLedgerDetailType type = !main ? AccountLedgerDetailType.Initial
                : amount > decimal.Zero ? AccountLedgerDetailType.Invoice : AccountLedgerDetailType.Payment;
            this.Add(type, this.parent.PostingDate, this.parent.Reference, amount, amountLCY, amountACY);
        }

        /// <summary>
        /// An application line: the amount applied on the entry (AppliedEntryID names the
        /// header's application line, 0 on the header itself).
        /// </summary>
        internal borAccountLedgerDetailEdit AddApplication(DateTime postingDate, string description, decimal amount, decimal amountLCY, decimal amountACY, int appliedEntryID, decimal appliedAmount)
        {
            borAccountLedgerDetailEdit d = this.Add(AccountLedgerDetailType.Application, postingDate, description, amount, amountLCY, amountACY);
            d.Record.AppliedEntryID = appliedEntryID;
            d.Record.AppliedAmount = appliedAmount;
            return d;
        }

        /// <summary>
        /// A closing line that carries a difference in the local currency of an application.
        /// </summary>
        internal void AddClosing(DateTime postingDate, string description, decimal amountLCY, int appliedEntryID)
        {
            borAccountLedgerDetailEdit d = this.Add(AccountLedgerDetailType.Closing, postingDate, description, decimal.Zero, amountLCY, decimal.Zero);
            d.Record.AppliedEntryID = appliedEntryID;
        }

        /// <summary>
        /// Unapplies a line: a reversing line is added, and the line is marked with it and the
        /// reason.
        /// </summary>
        internal void Unapply(borAccountLedgerDetailEdit detail, DateTime postingDate, string description, int reasonID)
        {
            borAccountLedgerDetailEdit reversal = this.Add(detail.DetailType, postingDate, description, -detail.Amount, -detail.AmountLCY, -detail.AmountACY);
            reversal.Record.UnapplyEntryID = detail.ID;
            reversal.Record.UnapplyReasonID = reasonID;
            detail.MarkUnapplied(reversal.Record, reasonID);
        }

        /// <summary>
        /// An undone line that takes out what is left of the entry's balance.
        /// </summary>
        internal void AddUndone(DateTime postingDate, string description)
        {
            this.Add(AccountLedgerDetailType.Undone, postingDate, description, -this.parent.Balance, -this.parent.BalanceLCY, -this.parent.BalanceACY);
        }
    }

    /// <summary>
    /// A detail line of an editable ledger entry.
    /// </summary>
    public class borAccountLedgerDetailEdit : borBase<dorAccountLedgerDetail>
    {
        private readonly bocAccountLedgerDetailEdit collection;

        internal borAccountLedgerDetailEdit(bocAccountLedgerDetailEdit parent, dorAccountLedgerDetail rec) : base()
        {
            if (parent == null) throw new ArgumentNullException("parent");
            if (rec == null) throw new ArgumentNullException("record");
            this.collection = parent;
            this.RecordInit(rec);
        }

        internal void Take(dorAccountLedgerDetail rec)
        {
            this.RecordInit(rec);
        }

        internal void MarkUnapplied(dorAccountLedgerDetail reversal, int reasonID)
        {
            this.REC.UnapplyEntry = reversal;
            this.REC.UnapplyReasonID = reasonID;
            this.RegisterChange("UnapplyEntryID");
        }

        public override int ID { get { return this.REC.ID; } }
        public int LedgerEntryID { get { return this.REC.LedgerEntryID; } }
        public DateTime PostingDate { get { return this.REC.PostingDate; } }
        public AccountLedgerDetailType DetailType { get { return this.REC.DetailType; } }
        public string Reference { get { return this.REC.Reference; } }
        public decimal Amount { get { return this.REC.Amount; } }
        public decimal AmountLCY { get { return this.REC.AmountLCY; } }
        public decimal AmountACY { get { return this.REC.AmountACY; } }
        public int AppliedEntryID { get { return this.REC.AppliedEntryID; } }
        /// <summary>
        /// Not 0 once the line is unapplied (its reversing line, when saved).
        /// </summary>
        public int UnapplyEntryID { get { return this.REC.UnapplyEntry != null ? -1 : this.REC.UnapplyEntryID; } }
        public int UnapplyReasonID { get { return this.REC.UnapplyReasonID; } }
    }
}
