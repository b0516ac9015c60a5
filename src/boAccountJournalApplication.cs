/*
 * Lets a user choose which open, unheld ledger entries of one account a journal application
 * settles, and by how much. Open takes a hocAccountJournalApplication and keeps its earlier
 * per-entry amounts before clearing it. It then loads open entries of the same account with the
 * opposite sign, restores the kept amounts for entries that are still eligible, and auto-selects
 * further entries. Amounts live in the shared application object, not in the rows; each row reads
 * and writes them through its parent, which flips the sign. After Close, every member that goes
 * through Application throws until Open is called again.
 */
using System;
using System.Collections.Generic;

using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
    public class boAccountJournalApplication :
        boListView<borAccountJournalApplication, dorAccountLedgerBase, aoAccountLedger>
    {
        public readonly ContextHelper CH;


        public boAccountJournalApplication( IBusinessContext ctx ) : base( ctx )
        {
            CH = new ContextHelper( Context );
            // Rows are sorted by DueDate, with ID breaking ties.
            View.ApplySortOrder( new rrQueryOrderEntry( "DueDate" ), new rrQueryOrderEntry( "ID" ) );
        }


        protected override rrTable GetTable () => tsAccountLedger.Build( Context );
        protected override borAccountJournalApplication CreateRec ( dorAccountLedgerBase dor ) => new borAccountJournalApplication( this, dor );


        public event FieldChangedEventHandler FieldChanged;


        /// <summary>
        /// Null until Open and again after Close; it holds the amounts keyed by ledger entry ID.
        /// </summary>
        private hocAccountJournalApplication _application = null;


        /// <summary>
        /// Throws instead of returning null, so row edits fail with a validation error when no
        /// application is open.
        /// </summary>
        private hocAccountJournalApplication Application
        {
            get
            {
                if( _application != null )
                    return _application;

                throw new ValidationException( ResAppText.ErrorVariableIsNull( "application" ) );
            }
        }
        /// <summary>
        /// These getters fall back to defaults when nothing is open, for example AccountID 0 and
        /// PostingDate DateTime.MinValue, so they can be read after Close without throwing.
        /// </summary>
        public int AccountID { get => _application ?.AccountID ?? 0; }
        public int CurrencyID { get => _application ?.CurrencyID ?? 0; }
        public bool Positive { get => _application ?.Positive ?? false; }
        public DateTime PostingDate { get => _application ?.PostingDate ?? DateTime.MinValue; }

        public decimal Amount { get => _application ?.Amount ?? decimal.Zero; }
        public decimal Balance { get => _application ?.Balance ?? decimal.Zero; }


        public void Open ( hocAccountJournalApplication appl )
        {
            if( appl == null )
                throw new ArgumentNullException( nameof( appl ) );

            // The earlier amounts must be read before Clear, or they would be lost.
            Dictionary<int, decimal> dict = appl.GetApplications();

            appl.Clear();

            // Assigned before Load, so rows created while loading already see this application
            // through their parent.
            _application = appl;


            rrFilterConditions filters = View.CreateFilters();

            filters.AddFilter( "AccountID", rrFilterComparisionOperator.Equal, appl.AccountID );
            filters.AddFilter( "HoldReasonID", rrFilterComparisionOperator.Equal, 0 );
            // The Positive filter is the opposite of the application's sign, so a positive
            // application is matched against negative entries.
            filters.AddFilter( "Positive", rrFilterComparisionOperator.Equal, !appl.Positive );


            // A null ClosingDate restricts the load to open entries.
            rrFilterCondition fc = filters.AddFilter( "ClosingDate" );
                fc.Operator = rrFilterComparisionOperator.IsNull;
                fc.LogicalNot = false;


            View.CopySystemFilters( filters );


            Load( 0 );


            foreach( borAccountJournalApplication el in this )
            {
                // Only entries that are unheld and posted no later than the application date get
                // their earlier amount back. For example, a kept amount of 40 for entry 17 is
                // restored if row 17 loads and qualifies; amounts for entries that did not load
                // are dropped.
                if( el.HoldReasonID == 0 && el.PostingDate <= appl.PostingDate )
                {
                    if( dict.ContainsKey( el.ID ) == true )
                    {
                        // Writes the kept value straight to the application, so it keeps its
                        // stored sign and is not negated as SetAmountToApply would do.
                        appl.SetAmount( el.ID, dict[ el.ID ] );
                    }
                }
            }

            // After restoring, further eligible rows are ticked automatically.
            Select();
        }

        public void Close ()
        {
            _application = null;

            // ResetBindings lets bound views re-read Apply and AmountToApply, which now have no
            // application behind them.
            _list.ResetBindings();
        }

        /// <summary>
        /// Walks the rows in list order and ticks every eligible, unticked row, checking before
        /// each row that Application.Balance is still nonzero. Rows already ticked keep their
        /// amount, and it throws if no application is open.
        /// </summary>
        public void Select ()
        {
            for( int i = 0; i < _list.Count && Application.Balance != 0; i++ )
            {
                borAccountJournalApplication l = _list[ i ];

                // Uses the full date-time comparison, with no exemption for fees, so any entry
                // posted after the application's PostingDate is skipped here.
                if( l.HoldReasonID == 0 && l.PostingDate <= Application.PostingDate && !l.Apply )
                {
                    l.Apply = true;
                }
            }
        }

        public void Clear ()
        {
            // Removes every amount, then raises FieldChanged for AmountToApply so bound totals can
            // refresh.
            Application.Clear();

            _list.ResetBindings();

            if( FieldChanged != null )
                FieldChanged( this, new FieldChangedEventArgs( "AmountToApply" ) );
        }
        internal void SetAmountToApply ( int id, decimal? amount )
        {
            // Row amounts are stored negated: a row value of 80 is stored as -80, and null stays
            // null.
            Application.SetAmount( id, amount == null ? ( decimal? )null : -amount );

            if( FieldChanged != null )
                FieldChanged( this, new FieldChangedEventArgs( "AmountToApply" ) );
        }
        /// <summary>
        /// A row counts as applied whenever the application holds an amount for its ID.
        /// </summary>
        internal bool IsApplied ( int id ) => Application.HasAmount( id );
        internal decimal? GetAmountToApply ( int id )
        {
            decimal? amount = Application.GetAmount( id );

            // Negates the value back, so a stored -80 reads as 80 on the row.
            return amount == null ? ( decimal? )null : -amount;
        }
    }

    /// <summary>
    /// A row over one ledger entry. Every field is read-only except Apply and AmountToApply, which
    /// are kept in the parent's application, not in the record.
    /// </summary>
    public class borAccountJournalApplication :
        borBase<dorAccountLedgerBase>,
        IRecordResync
    {
        /// <summary>
        /// Set once in the constructor and required to be non-null.
        /// </summary>
        private boAccountJournalApplication _parent = null;


        internal borAccountJournalApplication ( boAccountJournalApplication parent, dorAccountLedgerBase rec )
        {
            if( parent == null )
                throw new ArgumentNullException( nameof( parent ) );

            this._parent = parent;


            RecordInit( rec );
        }



        /// <summary>
        /// Reads the parent's date, which is DateTime.MinValue when no application is open.
        /// </summary>
        public DateTime JournalPostingDate { get => _parent.PostingDate; }

        
        public override int ID { get => REC.ID; }
        public DateTime LastUpdated { get => REC.LastUpdated; }
        public int AccountID { get => REC.AccountID; }
        public int CustomerID { get => REC.CustomerID; }
        public string CustomerCode { get => REC.CustomerCode; }
        public int StoreID { get => REC.StoreID; }
        public AccountDocumentType DocumentType { get => REC.DocumentType; }
        public int DocumentID { get => REC.DocumentID; }
        public int TransactionNumber { get => REC.TransactionID; }
        public DateTime PostingDate { get => REC.PostingDate; }
        public DateTime DueDate { get => REC.DueDate; }
        public AccountLedgerType LedgerType { get => REC.LedgerType; }
        public string Reference { get => REC.Reference; }
        public string Description { get => REC.Description; }
        public int CurrencyID { get => REC.CurrencyID; }
        public double CurrencyFactor { get => REC.CurrencyFactor; }
        public bool Positive { get => REC.Positive; }
        /// <summary>
        /// An entry is open while it has no ClosingDate.
        /// </summary>
        public bool Open { get => ( REC.ClosingDate == null ); }
        public DateTime? ClosingDate { get => REC.ClosingDate; }
        public int ReasonID { get => REC.ReasonID; }
        public int HoldReasonID { get => REC.HoldReasonID; }
        public int UndoReasonID { get => REC.UndoReasonID; }

        public decimal Amount { get => REC.Amount; }
        public decimal AmountLCY { get => REC.AmountLCY; }
        public decimal AmountACY { get => REC.AmountACY; }
        public decimal Balance { get => REC.Balance; }
        public decimal BalanceLCY { get => REC.BalanceLCY; }
        public decimal BalanceACY { get => REC.BalanceACY; }
        

        public bool Apply
        {
            get
            {
                return _parent.IsApplied( ID );
            }

            set
            {
                // Ticking first checks the hold reason, then the date, and only then applies the
                // entry's full BalanceACY.
                if( value == true )
                {
                    if( REC.HoldReasonID != 0 )
                        throw new ValidationException( ResArText.Text( "VAL_LEDGERE_HOLD" ) );


                    // Compares calendar dates only, and Fee entries are exempt. A fee posted one
                    // day after the application date can still be ticked, while any other entry
                    // throws.
                    if( REC.PostingDate.Date > _parent.PostingDate.Date && REC.LedgerType != AccountLedgerType.Fee )
                        throw new ValidationException( ResAppText.ValueNotBefore( rhAccountJournal.Field.ApplicationDate, rhAccountLedger.TableName, rhAccountLedger.Field.PostingDate ) );


                    _parent.SetAmountToApply( ID, REC.BalanceACY );
                }
                else
                {
                    // Unticking hands null to the parent, so IsApplied is expected to report false
                    // afterwards.
                    _parent.SetAmountToApply( ID, null );
                }


                // Both properties are reported as changed, because ticking also sets the amount.
                RegisterChange( nameof( Apply ) );
                RegisterChange( nameof( AmountToApply ) );
            }
        }
        /// <summary>
        /// Positive entries accept 0 up to BalanceACY, and negative entries accept BalanceACY up to
        /// 0. A value beyond the balance is cut to it: with a balance of 80, entering 100 stores 80
        /// and entering -5 throws. A null value skips the sign, range, hold and date checks.
        /// </summary>
        public decimal? AmountToApply
        {
            get
            {
                // Reads through the parent, so it is null for an entry that is not applied.
                return _parent.GetAmountToApply( ID );
            }

            set
            {
                if( REC.Positive == true )
                {
                    if( value < 0 )
                        throw new ValidationException( ResAppText.ValueMustPositive( rhAccountJournal.Field.AmountToApply ) );


                    if( value > REC.BalanceACY )
                        value = REC.BalanceACY;
                }
                else
                {
                    if( value > 0 )
                        throw new ValidationException( ResAppText.ValueMustNegative( rhAccountJournal.Field.AmountToApply ) );


                    if( value < REC.BalanceACY )
                        value = REC.BalanceACY;
                }


                // GetValueOrDefault treats zero like null, so a zero amount passes the hold and
                // date checks.
                if( value.GetValueOrDefault() != 0 && REC.HoldReasonID != 0 )
                    throw new ValidationException( ResArText.Text( "VAL_LEDGERE_HOLD" ) );


                // Unlike the Apply setter, this date check has no exemption for Fee entries.
                if( value.GetValueOrDefault() != 0 && REC.PostingDate.Date > _parent.PostingDate.Date )
                    throw new ValidationException( ResAppText.ValueNotBefore( rhAccountJournal.Field.ApplicationDate, rhAccountLedger.TableName, rhAccountLedger.Field.PostingDate ) );


                _parent.SetAmountToApply( ID, value );


                RegisterChange( nameof( AmountToApply ) );
            }
        }


        /// <summary>
        /// Keeps the current amount, then asks the parent to resync the record. On success, the
        /// amount is entered again, so it is clamped to the possibly changed BalanceACY: 80 against
        /// a new balance of 50 on a positive entry becomes 50. This may throw if the entry is now
        /// on hold. On failure, the amount is cleared.
        /// </summary>
        public bool Resync ()
        {
            decimal? amountToApply = AmountToApply;

            if( this._parent.Resync( this ) == true )
            {
                if( amountToApply != null )
                    AmountToApply = amountToApply;

                return true;
            }   
            else
            {
                if( amountToApply != null )
                    AmountToApply = null;

                return false;
            }
        }


        protected override bool IsEditableObject => false;
    }
}
