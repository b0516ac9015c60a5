/*
 * Lists, read-only, the application records linked to a single ledger entry. Open stores the
 * ledger entry ID and empties the list, and Load then passes the view query and that ID to GetList
 * and wraps each returned record in a row. Open should be called before Load, because the stored
 * ID is 0 until then.
 */
using System;

using MELDADEX.AR.DB;

using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using System.Collections.Generic;

namespace MELDADEX.RMS.AR.BO
{
    public class boAccountLedgerApplication :
        boListBase<borAccountLedgerApplication, dorAccountLedgerApplication, aoAccountJournal>
    {
        public readonly ContextHelper CH;


        public boAccountLedgerApplication( IBusinessContext ctx ) : base( ctx )
        {
            CH = new ContextHelper( Context );
        }


        protected override rrTable GetTable () => TableSchema.Blank( "AR_LedgerEntry", "ID" );


        /// <summary>
        /// Zero until Open sets it; it is handed to GetList on every Load.
        /// </summary>
        private int _ledgerEntryID = 0;


        public void Open ( int ledgerEntryID )
        {
            _ledgerEntryID = ledgerEntryID;

            _list.Clear();
        }


        public override void Load ( int page )
        {
            // Cleared first, so repeated loads replace the rows instead of appending to them.
            _list.Clear();

            dolRecord<dorAccountLedgerApplication> qol = GetList( View.Query, null, _ledgerEntryID );

            // A null result or a null List leaves the list empty.
            if( qol != null && qol.List != null )
            {
                for( int i = 0; i < qol.List.Length; i++ )
                {
                    _list.Add( new borAccountLedgerApplication( this, qol.List[ i ] ) );
                }
            }


            // With no result, the page count is 0 and the current page is the requested one;
            // otherwise both come from the result.
            UpdateState( qol == null ? 0 : qol.Pages, qol == null ? page : qol.CurrentPage );
        }
    }

    /// <summary>
    /// A read-only row over one application record, adding the application date, reference and
    /// linked ledger entry ID to the usual ledger fields.
    /// </summary>
    public class borAccountLedgerApplication :
        borBaseRO<dorAccountLedgerApplication>
    {
        /// <summary>
        /// Set once in the constructor and required to be non-null.
        /// </summary>
        private boAccountLedgerApplication _parent = null;


        internal borAccountLedgerApplication ( boAccountLedgerApplication parent, dorAccountLedgerApplication rec )
        {
            if( parent == null )
                throw new ArgumentNullException( nameof( parent ) );

            this._parent = parent;


            RecordInit( rec );
        }



        public override int ID { get => REC.ID; }
        public DateTime LastUpdated { get => REC.LastUpdated; }
        public int AccountID { get => REC.AccountID; }
        public int CustomerID { get => REC.CustomerID; }
        public int StoreID { get => REC.StoreID; }
        public AccountDocumentType DocumentType { get => REC.DocumentType; }
        public int DocumentID { get => REC.DocumentID; }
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
        public bool Open { get => REC.ClosingDate == null; }
        public DateTime? ClosingDate { get => REC.ClosingDate; }
        public int ReasonID { get => REC.ReasonID; }
        public int HoldReasonID { get => REC.HoldReasonID; }
        public int UndoReasonID { get => REC.UndoReasonID; }

        public decimal Amount { get => REC.Amount; }
        public decimal AmountLCY { get => REC.AmountLCY; }
        public decimal AmountACY { get => REC.AmountACY; }
        
        public DateTime ApplicationDate { get => REC.ApplicationDate; }
        public string ApplicationReference { get => REC.ApplicationReference; }
        public int LedgerEntryID { get => REC.LedgerEntryID; }
    }
}
