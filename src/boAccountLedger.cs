/*
 * Loads account ledger entries and their detail lines for one business context and wraps them in
 * objects for callers. boAccountLedger checks access and picks a mode string for each read: "V"
 * for viewing, "D" for details, and "E" or "EF" for editing. It then asks the base GetRecord for
 * the row under an encoded key. It returns null when the row, or for entries its REC part, is
 * missing, so callers must check for null before use. borAccountLedger and borAccountLedgerDetail
 * are read-only views whose properties read straight from the loaded record. Edit objects are
 * created here and refreshed through Resync.
 */
#region File

using System;

using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using MELDADEX.RMS.BO;

#endregion File

namespace MELDADEX.RMS.AR.BO
{
    public class boAccountLedger : boBaseRecord<borAccountLedgerEdit, dorAccountLedger, aoAccountLedger>
    {
        /// <summary>
        /// Built once in the constructor from the same context. It serves both the access checks
        /// and the rounding setting used by RoundAmount.
        /// </summary>
        public readonly ContextHelper CH;

        private boAccount account;

        public boAccountLedger(IBusinessContext ctx) : base(ctx)
        {
            this.CH = new ContextHelper(this.Context);
        }

        /// <summary>
        /// Maps each access kind to a permission code. View has its own code, New and Edit share a
        /// second one, and any other access kind is refused.
        /// </summary>
        public override Boolean AccessOK(AccessTokenType access)
        {
            switch (access)
            {
                case AccessTokenType.View:
                    return this.CH.AccessOK("10.70.01");
                case AccessTokenType.New:
                case AccessTokenType.Edit:
                    return this.CH.AccessOK("10.70.02");
                default:
                    return false;
            }
        }

        public boAccount Account
        {
            get
            {
                // Lazy: the boAccount is made with this object's context on the first read and
                // reused after that.
                if (account == null)
                    account = new boAccount(this.Context);
                return account;
            }
        }

        /// <summary>
        /// Reads the entry in view mode. A missing row, or a row whose REC is null, gives null
        /// here. The borAccountLedger constructor would throw on that same input, so this check
        /// must stay ahead of it.
        /// </summary>
        public borAccountLedger Get(Int32 ID)
        {
            doaAccountLedger doa = (doaAccountLedger)this.GetRecord(ParamEncoder.EncodeKey(ID), this.GetViewMode());
            if (doa == null || doa.REC == null)
                return null;
            return new borAccountLedger(this, doa);
        }

        public borAccountLedgerDetail GetDetail(Int32 ID)
        {
            // Detail rows are read with mode "D" and cast straight to dorAccountLedgerDetail,
            // unlike Get and Edit, which unwrap REC from a doaAccountLedger. Only a null row gives
            // null here.
            dorAccountLedgerDetail dor = (dorAccountLedgerDetail)this.GetRecord(ParamEncoder.EncodeKey(ID), "D");
            if (dor == null)
                return null;
            return new borAccountLedgerDetail(this, dor);
        }

        internal borAccountLedgerEdit CreateEdit()
        {
            return new borAccountLedgerEdit(this);
        }

        public borAccountLedgerEdit Edit(Int32 ID)
        {
            // Same as calling Edit with the Base mode, so the row is read with the mode string
            // "E".
            return this.Edit(ID, borAccountLedgerEditMode.Base);
        }

        public borAccountLedgerEdit Edit(Int32 ID, borAccountLedgerEditMode mode)
        {
            // The mode decides the read string, so Full gives "EF". The mode is also kept in the
            // edit object, which lets Resync re-read later with the same string.
            doaAccountLedger doa = (doaAccountLedger)this.GetRecord(ParamEncoder.EncodeKey(ID), this.GetEditMode(mode));
            if (doa == null || doa.REC == null)
                return null;
            return new borAccountLedgerEdit(this, doa, mode);
        }

        /// <summary>
        /// Re-reads the row using the ID and mode held by the edit object and loads it into that
        /// same object, so existing references to it stay valid. Returns false without calling Load
        /// if ValidateResync rejects the object or the row is gone.
        /// </summary>
        internal Boolean Resync(borAccountLedgerEdit bor)
        {
            if (!this.ValidateResync(bor))
                return false;
            doaAccountLedger doa = (doaAccountLedger)this.GetRecord(ParamEncoder.EncodeKey(bor.ID), this.GetEditMode(bor.Mode));
            if (doa == null || doa.REC == null)
                return false;
            bor.Load(doa);
            return true;
        }

        internal void UpdateRecord(borAccountLedgerEdit rec)
        {
            // Hands the edit object to the base UpdateCore with no checks of its own here.
            this.UpdateCore(rec);
        }

        private String GetViewMode()
        {
            String mode = "V";

            return mode;
        }

        private String GetEditMode(borAccountLedgerEditMode mode)
        {
            // Base gives "E" and Full appends "F" to give "EF". Any other mode value is treated
            // like Base.
            String str = "E";
            if (mode == borAccountLedgerEditMode.Full)
                str += "F";

            return str;
        }

        public Decimal RoundAmount(decimal amount)
        {
            // Rounds to the number of decimals set in the core settings. Math.Round on decimal
            // sends midpoints to the even digit, so with 2 places 2.345 gives 2.34 and 2.355 gives
            // 2.36. A setting outside 0 to 28 makes Math.Round throw ArgumentOutOfRangeException.
            return Math.Round(amount, this.CH.CoreSettings.General.Rounding.Amount);
        }
    }

    /// <summary>
    /// Read-only view of one ledger entry. Each property reads the current REC, so after Load the
    /// values come from the newly loaded row.
    /// </summary>
    public class borAccountLedger : borBaseRO<dorAccountLedger>, borAccountLedgerBase, IRecord
    {
        private boAccountLedger owner;

        internal borAccountLedger(boAccountLedger parent, doaAccountLedger doa)
            : base()
        {
            // Throws ArgumentNullException for a null parent, a null doa or a doa without REC.
            // boAccountLedger.Get and Edit test the same cases first and return null instead.
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (doa == null || doa.REC == null)
                throw new ArgumentNullException("record");

            this.owner = parent;

            this.Load(doa);
        }

        internal void Load(doaAccountLedger doa)
        {
            // Only doa.REC is passed on to RecordInit; the doa wrapper itself is not stored by
            // this class.
            this.RecordInit(doa.REC);
        }

        public override Int32 ID
        {
            get
            {
                return this.REC.ID;
            }
        }

        public DateTime LastUpdated
        {
            get
            {
                return this.REC.LastUpdated;
            }
        }

        public Int32 AccountID
        {
            get
            {
                return this.REC.AccountID;
            }
        }

        public Int32 CustomerID
        {
            get
            {
                return this.REC.CustomerID;
            }
        }

        public Int32 StoreID
        {
            get
            {
                return this.REC.StoreID;
            }
        }

        public Int32 AuditEntryID
        {
            get
            {
                return this.REC.AuditEntryID;
            }
        }

        public AccountDocumentType DocumentType
        {
            get
            {
                return this.REC.DocumentType;
            }
        }

        public Int32 DocumentID
        {
            get
            {
                return this.REC.DocumentID;
            }
        }

        public DateTime PostingDate
        {
            get
            {
                return this.REC.PostingDate;
            }
        }

        public DateTime DueDate
        {
            get
            {
                return this.REC.DueDate;
            }
        }

        public AccountLedgerType LedgerType
        {
            get
            {
                return this.REC.LedgerType;
            }
        }

        public String Reference
        {
            get
            {
                return this.REC.Reference;
            }
        }

        public String Description
        {
            get
            {
                return this.REC.Description;
            }
        }

        public String ExtReference
        {
            get
            {
                return this.REC.ExtReference;
            }
        }

        public Int32 PayMethodID
        {
            get
            {
                return this.REC.PayMethodID;
            }
        }

        public Int32 CurrencyID
        {
            get
            {
                return this.REC.CurrencyID;
            }
        }

        public Double CurrencyFactor
        {
            get
            {
                return this.REC.CurrencyFactor;
            }
        }

        public Boolean Positive
        {
            get
            {
                return this.REC.Positive;
            }
        }

        public Boolean Open
        {
            get
            {
                // True while no ClosingDate is set. Any closing date, past or future, makes the
                // entry count as closed.
                return !this.REC.ClosingDate.HasValue ? true : false;
            }
        }

        public DateTime? ClosingDate
        {
            get
            {
                return this.REC.ClosingDate;
            }
        }

        public Boolean ClosingEntry
        {
            get
            {
                // Derived from the time part of PostingDate: a posting at exactly midnight gives
                // false and any non-zero hour gives true. A time such as 00:30 still gives false,
                // because only the hour is tested.
                return this.REC.PostingDate.Hour != 0 ? true : false;
            }
        }

        public Int32 ReasonID
        {
            get
            {
                return this.REC.ReasonID;
            }
        }

        public Int32 HoldReasonID
        {
            get
            {
                return this.REC.HoldReasonID;
            }
        }

        public Int32 UndoReasonID
        {
            get
            {
                return this.REC.UndoReasonID;
            }
        }

        public decimal Amount
        {
            get
            {
                return this.REC.Amount;
            }
        }

        public decimal AmountLCY
        {
            get
            {
                return this.REC.AmountLCY;
            }
        }

        public decimal AmountACY
        {
            get
            {
                return this.REC.AmountACY;
            }
        }

        public decimal Balance
        {
            get
            {
                return this.REC.Balance;
            }
        }

        public decimal BalanceLCY
        {
            get
            {
                return this.REC.BalanceLCY;
            }
        }

        public decimal BalanceACY
        {
            get
            {
                return this.REC.BalanceACY;
            }
        }

        public String CustomerCode
        {
            get
            {
                return this.REC.CustomerCode;
            }
        }

        public static borAccountLedger Get(IBusinessContext ctx, Int32 ID)
        {
            // Gets a boAccountLedger for the context from ObjectFactory and delegates to its Get,
            // so a missing entry gives null.
            return ((boAccountLedger)ObjectFactory.GetObject(typeof(boAccountLedger), ctx)).Get(ID);
        }
    }

    /// <summary>
    /// Read-only view of one detail line as loaded by boAccountLedger.GetDetail. Unlike
    /// borAccountLedger, it wraps the record object itself rather than a REC taken from a wrapper.
    /// </summary>
    public class borAccountLedgerDetail : borBaseRO<dorAccountLedgerDetail>
    {
        private boAccountLedger owner;

        internal borAccountLedgerDetail(boAccountLedger parent, dorAccountLedgerDetail dor)
            : base()
        {
            // Throws ArgumentNullException for a null parent or record. GetDetail returns null
            // before reaching here when the row is missing.
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (dor == null)
                throw new ArgumentNullException("record");

            this.owner = parent;
            this.RecordInit(dor);
        }

        public override Int32 ID
        {
            get
            {
                return this.REC.ID;
            }
        }

        public Int32 LedgerEntryID
        {
            get
            {
                return this.REC.LedgerEntryID;
            }
        }
        
        public DateTime PostingDate
        {
            get
            {
                return this.REC.PostingDate;
            }
        }

        public AccountLedgerDetailType DetailType
        {
            get
            {
                return this.REC.DetailType;
            }
        }

        public String Reference
        {
            get
            {
                return this.REC.Reference;
            }
        }

        public Decimal Amount
        {
            get
            {
                return this.REC.Amount;
            }
        }

        public Decimal AmountLCY
        {
            get
            {
                return this.REC.AmountLCY;
            }
        }

        public Decimal AmountACY
        {
            get
            {
                return this.REC.AmountACY;
            }
        }

        public Int32 AuditEntryID
        {
            get
            {
                return this.REC.AuditEntryID;
            }
        }

        public Int32 AppliedEntryID
        {
            get
            {
                return this.REC.AppliedEntryID;
            }
        }

        public Decimal AppliedAmount
        {
            get
            {
                return this.REC.AppliedAmount;
            }
        }

        public Int32 UnapplyEntryID
        {
            get
            {
                return this.REC.UnapplyEntryID;
            }
        }

        public Int32 UnapplyReasonID
        {
            get
            {
                return this.REC.UnapplyReasonID;
            }
        }
    }
}
