/*
 * Wraps account ledger rows in read-only report records for customer statements.
 * rorStatementBaseEntry exposes one ledger row and turns enum values into option text and reason
 * IDs into codes and names, using the header's ContextHelper dictionary. The two ledger classes
 * extend it with an optional initial detail, later details and item rows, which the caller adds
 * through Append. rorStatementBaseDetail and rorStatementBaseItem each wrap a single detail or
 * item row. rohBaseAr is the header that carries the ContextHelper these lookups rely on.
 */
using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Record structure for the base of an account's statement entry.
    /// </summary>
    public class rorStatementBaseEntry : rorBase
    {

        /// <summary>
        /// The header is kept so reason lookups can reach CH when a property is read. Each property
        /// reads the wrapped row at the moment it is called.
        /// </summary>
        private readonly rohBaseAr mHeader;
        private MELDADEX.AR.DB.dorAccountLedgerBase mRecord;

        internal rorStatementBaseEntry(rohBaseAr header, MELDADEX.AR.DB.dorAccountLedgerBase dor)
        {
            if (header == null)
                throw new ArgumentNullException("header");
            if (dor == null)
                throw new ArgumentNullException("record");
            this.mHeader = header;
            this.mRecord = dor;
        }


        /// <summary>
        /// Most properties cast the row to dorBase or dorAccountLedgerCore before reading it, so
        /// the row given to the constructor must be accepted by those casts, or the getter throws
        /// InvalidCastException.
        /// </summary>
        public int ID { get { return ((MELDADEX.APP.DB.dorBase)this.mRecord).ID; } }
        public int CustomerID { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).CustomerID; } }
        /// <summary>
        /// NotNull from rorBase is applied only to code and name; Reference and Description return
        /// the row's value unchanged.
        /// </summary>
        public string CustomerCode { get { return NotNull(this.mRecord.CustomerCode); } }
        public string CustomerName { get { return NotNull(this.mRecord.CustomerName); } }
        public int StoreID { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).StoreID; } }
        public MELDADEX.AR.DB.AccountDocumentType DocumentType { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).DocumentType; } }
        /// <summary>
        /// Converts the document type enum to display text through the ledger's document-type
        /// option list.
        /// </summary>
        public string DocumentTypeText { get { return OptionText.GetText(MELDADEX.AR.Common.rhAccountLedger.Option.DocumentType(false), ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).DocumentType); } }
        public int DocumentID { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).DocumentID; } }

        public DateTime PostingDate { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).PostingDate; } }
        public DateTime DueDate { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).DueDate; } }
        public MELDADEX.AR.DB.AccountLedgerType LedgerType { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).LedgerType; } }
        public string LedgerTypeText { get { return OptionText.GetText(MELDADEX.AR.Common.rhAccountLedger.Option.LedgerType(false), ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).LedgerType); } }
        public string Reference { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).Reference; } }
        public string Description { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).Description; } }
        public int CurrencyID { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).CurrencyID; } }
        /// <summary>
        /// Always returns the empty string; the currency data comes from CurrencyID and
        /// CurrencyFactor.
        /// </summary>
        public string CurrencyCode { get { return string.Empty; } }
        public double CurrencyFactor { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).CurrencyFactor; } }
        public bool Positive { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).Positive; } }
        /// <summary>
        /// An entry counts as open while its ClosingDate has no value and as closed once one is
        /// set.
        /// </summary>
        public bool Open { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).ClosingDate.HasValue ? false : true; } }
        /// <summary>
        /// On hold means a nonzero HoldReasonID, so 0 reads as not held.
        /// </summary>
        public bool OnHold { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).HoldReasonID != 0; } }
        public int ReasonID { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).ReasonID; } }
        /// <summary>
        /// Each reason lookup passes the ID and a column index to the header's reason dictionary.
        /// Index 0 feeds the Code properties and index 1 the Name properties, and the hold and undo
        /// reasons below follow the same pattern.
        /// </summary>
        public string ReasonCode { get { return this.mHeader.CH.Dictionary.ReasonCodes.GetText(((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).ReasonID, 0); } }
        public string ReasonName { get { return this.mHeader.CH.Dictionary.ReasonCodes.GetText(((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).ReasonID, 1); } }
        public int HoldReasonID { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).HoldReasonID; } }
        public string HoldReasonCode { get { return this.mHeader.CH.Dictionary.ReasonCodes.GetText(((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).HoldReasonID, 0); } }
        public string HoldReasonName { get { return this.mHeader.CH.Dictionary.ReasonCodes.GetText(((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).HoldReasonID, 1); } }
        public int UndoReasonID { get { return ((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).UndoReasonID; } }
        public string UndoReasonCode { get { return this.mHeader.CH.Dictionary.ReasonCodes.GetText(((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).UndoReasonID, 0); } }
        public string UndoReasonName { get { return this.mHeader.CH.Dictionary.ReasonCodes.GetText(((MELDADEX.AR.DB.dorAccountLedgerCore)this.mRecord).UndoReasonID, 1); } }

        /// <summary>
        /// Amounts and balances are returned straight from the row in three forms each, with no
        /// rounding or conversion here.
        /// </summary>
        public decimal Amount { get { return mRecord.Amount; } }
        public decimal AmountLCY { get { return mRecord.AmountLCY; } }
        public decimal AmountACY { get { return mRecord.AmountACY; } }
        public decimal Balance { get { return mRecord.Balance; } }
        public decimal BalanceLCY { get { return mRecord.BalanceLCY; } }
        public decimal BalanceACY { get { return mRecord.BalanceACY; } }

    }

    /// <summary>
    /// Record structure for the base of an account's statement ledger entry. 
    /// </summary>
    public class rorStatementBaseLedger : rorStatementBaseEntry
    {

        /// <summary>
        /// Stays null until an Initial detail is appended; a later Initial detail replaces the
        /// earlier one.
        /// </summary>
        private rorStatementBaseDetail mRecInit;
        /// <summary>
        /// Holds the non-initial details in the order they were appended, which is the order
        /// Details yields them.
        /// </summary>
        private List<rorStatementBaseDetail> mRecDetails;
        private List<MELDADEX.AR.DB.recStatementItem> mRecItems;

        internal rorStatementBaseLedger(rohBaseAr header, MELDADEX.AR.DB.dorAccountLedgerBase dor)
            : base(header, dor)
        {
            this.mRecInit = null;
            this.mRecDetails = new List<rorStatementBaseDetail>();
            this.mRecItems = new List<MELDADEX.AR.DB.recStatementItem>();
        }

        /// <summary>
        /// Gets the initial detail entry of the ledger entry.
        /// </summary>
        public rorStatementBaseDetail Initial { get { return mRecInit; } }
        /// <summary>
        /// Gets the detail entries which follows the <see cref="Initial"/> detail entry.
        /// </summary>
        public System.Collections.IEnumerable Details { get { return this.mRecDetails; } }
        /// <summary>
        /// Gets the item entries of the ledger entry.
        /// </summary>
        public System.Collections.IEnumerable Items { get { return this.mRecItems; } }

        /// <summary>
        /// Wraps the detail row and routes it by DetailType. An Initial detail becomes Initial, and
        /// any other type is appended to Details. A null row throws from the rorStatementBaseDetail
        /// constructor before any state changes.
        /// </summary>
        internal void Append(MELDADEX.AR.DB.dorAccountLedgerDetail rec)
        {
            rorStatementBaseDetail detail = new rorStatementBaseDetail(rec);
            if (detail.DetailType == MELDADEX.AR.DB.AccountLedgerDetailType.Initial)
                this.mRecInit = detail;
            else
                this.mRecDetails.Add(detail);
        }

        /// <summary>
        /// Items are stored as raw recStatementItem rows, not wrapped in rorStatementBaseItem, and
        /// keep the order they were appended in.
        /// </summary>
        internal void Append(MELDADEX.AR.DB.recStatementItem item)
        {
            this.mRecItems.Add(item);
        }

    }

    /// <summary>
    /// Record structure for the base of an account's statement ledger entry. 
    /// </summary>
    public class rorStatementBaseLedgerOverDue : rorStatementBaseEntry
    {

        /// <summary>
        /// Uses the same fields and rules as rorStatementBaseLedger: one replaceable initial
        /// detail, ordered later details and raw item rows.
        /// </summary>
        private rorStatementBaseDetail mRecInit;
        private List<rorStatementBaseDetail> mRecDetails;
        private List<MELDADEX.AR.DB.recStatementItem> mRecItems;

        internal rorStatementBaseLedgerOverDue(rohBaseAr header, MELDADEX.AR.DB.dorAccountLedgerBase dor)
            : base(header, dor)
        {
            this.mRecInit = null;
            this.mRecDetails = new List<rorStatementBaseDetail>();
            this.mRecItems = new List<MELDADEX.AR.DB.recStatementItem>();
        }

        /// <summary>
        /// Gets the initial detail entry of the ledger entry.
        /// </summary>
        public rorStatementBaseDetail Initial { get { return mRecInit; } }
        /// <summary>
        /// Gets the detail entries which follows the <see cref="Initial"/> detail entry.
        /// </summary>
        public System.Collections.IEnumerable Details { get { return this.mRecDetails; } }
        /// <summary>
        /// Gets the item entries of the ledger entry.
        /// </summary>
        public System.Collections.IEnumerable Items { get { return this.mRecItems; } }

        /// <summary>
        /// Routes details the same way as rorStatementBaseLedger: an Initial detail overwrites
        /// mRecInit, and every other type is added to Details.
        /// </summary>
        internal void Append(MELDADEX.AR.DB.dorAccountLedgerDetail rec)
        {
            rorStatementBaseDetail detail = new rorStatementBaseDetail(rec);
            if (detail.DetailType == MELDADEX.AR.DB.AccountLedgerDetailType.Initial)
                this.mRecInit = detail;
            else
                this.mRecDetails.Add(detail);
        }

        /// <summary>
        /// Adds the raw item row to the end of Items.
        /// </summary>
        internal void Append(MELDADEX.AR.DB.recStatementItem item)
        {
            this.mRecItems.Add(item);
        }

    }

    /// <summary>
    /// Record structure for the base of an account's statement ledger detail. 
    /// </summary>
    public class rorStatementBaseDetail : rorBase
    {

        private MELDADEX.AR.DB.dorAccountLedgerDetail mRecord;

        /// <summary>
        /// Wraps one ledger detail row; its properties read the row each time they are accessed.
        /// </summary>
        internal rorStatementBaseDetail(MELDADEX.AR.DB.dorAccountLedgerDetail dor)
        {
            if (dor == null)
                throw new ArgumentNullException("record");
            this.mRecord = dor;
        }

        public int ID { get { return ((MELDADEX.APP.DB.dorBase)this.mRecord).ID; } }
        public DateTime PostingDate { get { return this.mRecord.PostingDate; } }
        public MELDADEX.AR.DB.AccountLedgerDetailType DetailType { get { return this.mRecord.DetailType; } }
        /// <summary>
        /// The row is cast to dorAccountLedgerDetailBase for the option-text lookup, while
        /// DetailType reads the row directly.
        /// </summary>
        public string DetailTypeText { get { return OptionText.GetText(MELDADEX.AR.Common.rhAccountLedgerDetail.Option.DetailType(false), ((MELDADEX.AR.DB.dorAccountLedgerDetailBase)this.mRecord).DetailType); } }
        public string Reference { get { return this.mRecord.Reference; } }

        public decimal Amount { get { return mRecord.Amount; } }
        public decimal AmountLCY { get { return mRecord.AmountLCY; } }
        public decimal AmountACY { get { return mRecord.AmountACY; } }
    }

    /// <summary>
    /// Record structure for the base of an account's statement ledger item.
    /// </summary>
    public class rorStatementBaseItem
    {

        private MELDADEX.AR.DB.recStatementItem mRecord;

        /// <summary>
        /// Rejects a null row; the wrapper only passes on the row's fields.
        /// </summary>
        internal rorStatementBaseItem(MELDADEX.AR.DB.recStatementItem rec)
        {
            if (rec == null)
                throw new ArgumentNullException("record");
            this.mRecord = rec;
        }

        public int ID { get { return this.mRecord.ID; } }
        public int ItemID { get { return this.mRecord.ItemID; } }
        public string ItemLookupCode { get { return this.mRecord.ItemLookupCode; } }
        public string Description { get { return this.mRecord.Description; } }
        /// <summary>
        /// Quantity is a double while Price and SalesTax are decimal, so multiplying them needs an
        /// explicit conversion.
        /// </summary>
        public double Quantity { get { return this.mRecord.Quantity; } }
        public decimal Price { get { return this.mRecord.Price; } }
        public decimal SalesTax { get { return this.mRecord.SalesTax; } }
    }

    /// <summary>  
    /// Defines the base report header.
    /// </summary>
    public class rohBaseAr : RMS.BO.rohBase
    {
        /// <summary>
        /// A reference to the context helper instance.
        /// </summary>
        public readonly ContextHelper CH;

        /// <summary>
        /// Initializes a new instance of the <see cref="rohBaseAr"/> class.
        /// </summary>
        /// <param name="ctx">A reference to the business context.</param>
        public rohBaseAr(BusinessContext ctx) : base(ctx) { this.CH = new ContextHelper(ctx); }

        /// <summary>
        /// Initializes a new instance of the <see cref="rohBaseAr"/> class.
        /// </summary>
        /// <param name="ro">A reference to the report object.</param>
        public rohBaseAr(roBase ro) : base(ro) { this.CH = new ContextHelper(ro.Context); }


    }

}
