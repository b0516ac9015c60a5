/*
 * Gathers the journal entries that settle one account transaction and posts them together. A batch
 * holds an optional main entry (BOR) plus a list of indirect entries. Add and Delete change the
 * list, recalculate the indirect total and raise a change notification. Balance is what remains of
 * the transaction balance after the indirect entries, and Indirect becomes true once they cover it
 * exactly. Post validates the main entry and each non-zero indirect entry and sends them as one
 * batch tied to the source document.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.SqlTypes;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core;
using MELDADEX.RMS.BO;

namespace MELDADEX.RMS.AR.BO {
    
    #region Batch

    public class boAccountJournalBatch : boBaseObject<aoAccountJournal> {

        public readonly boAccountJournal     JOURNAL;
        public readonly boAccountTransaction TRAN;

        public boAccountJournalBatch(boAccountTransaction tran) : base(tran.Context) {
            TRAN = tran;
            // Journal object for the transaction's store; Create uses it to initialise entries
            // bound to this batch.
            JOURNAL = new boAccountJournal(base.Context, tran.StoreID);
            _bor = null;
            _list = new BindingList<borAccountJournal>();
            _indirect = decimal.Zero;
            _guid = Guid.NewGuid().ToString();
            _seq = 0;
            // Posting dates earlier than the smallest SqlDateTime are raised to that minimum so
            // they can be stored.
            _postdate = TRAN.PostingDate >= SqlDateTime.MinValue.Value ? TRAN.PostingDate : SqlDateTime.MinValue.Value;
            // For an AR invoice a zero or negative amount is DR and a positive one CR. For any
            // other document a zero or positive amount is PaymentCR and a negative one PaymentDR.
            // Example: an invoice of 100 gives CR, and a payment of -20 gives PaymentDR.
            _ledpos = TRAN.DocumentType == AccountDocumentType.ARInvoice ?
                TRAN.Amount <= decimal.Zero ? AccountLedgerType.DR : AccountLedgerType.CR :
                TRAN.Amount >= decimal.Zero ? AccountLedgerType.PaymentCR : AccountLedgerType.PaymentDR;
        }

        public ContextHelper CH { get { return TRAN.CH; } }
        public IBindingList  List { get { return _list; } }

        public borAccountJournal BOR { get { return _bor; } set { _bor = value; } }

        public decimal Amount { get { return TRAN.Balance; } }
        public decimal AmountABS { get { return Math.Abs(Amount); } }
        public decimal AmountIndirect { get { return _indirect; } }

        /// <summary>
        /// Example: a transaction balance of 100 with indirect entries summing 60 leaves 40.
        /// </summary>
        public decimal Balance { get { return TRAN.Balance - _indirect; } }
        public decimal BalanceABS { get { return Math.Abs(Balance); } }

        public string GUID { get { return _guid; } }
        public int CurrencyID { get { return 0; } }
        public DateTime PostingDate { get { return _postdate; } }
        public AccountLedgerType LedgerType { get { return _ledpos; } }

        /// <summary>
        /// True only when there is no main entry and the list is empty.
        /// </summary>
        public bool Empty { get { return _bor == null ? _list.Count == 0 : false; } }
        /// <summary>
        /// An empty list is never indirect, even when the transaction balance is zero.
        /// </summary>
        public bool Indirect { get { return _list.Count > 0 ? Balance == decimal.Zero : false; } }

        public borAccountJournal Create(bool indirect) { return JOURNAL.Init(this, indirect); }
        public void Add(borAccountJournal bor) {
            if (bor == null) throw new ArgumentNullException("bor");
            // Non-indirect entries are ignored without error. Indirect ones get the next sequence
            // number, starting at 1 and never reused, which the Sum methods use to leave one entry
            // out.
            if (!bor.Indirect) return;
            bor.IndirectID = ++_seq;
            _list.Add(bor);
            Calc();
        }
        public void Delete(borAccountJournal bor) {
            if (bor == null) throw new ArgumentNullException("bor");
            if (!bor.Indirect) return;
            _list.Remove(bor);
            Calc();
        }

        public void Post(int id, AccountDocumentType doctype, int docid, string reference) {
            doaAccountJournal[] journal;
            dorAccountJournalBatch dor;
            doaAccountJournalBatch doa;
            List<doaAccountJournal> lst = new List<doaAccountJournal>();
            // The main entry, when present, is always validated and posted; indirect entries with
            // a zero balance are dropped.
            if (_bor != null) {
                _bor.Validate();
                lst.Add(_bor.ExtractData());
            }
            foreach (borAccountJournal it in _list) {
                if (it.Balance != decimal.Zero) {
                    it.Validate();
                    lst.Add(it.ExtractData());
                }
            }
            journal = lst.ToArray();
            // Nothing is posted when no entry remains.
            if (journal.Length > 0) {
                // SET ORIGINAL DOCUMENT ID
                dor = new dorAccountJournalBatch();
                dor.ID = id;
                dor.DocumentType = doctype;
                dor.DocumentID = docid;
                dor.ExtReference = reference;
                // START POSTING
                doa = new doaAccountJournalBatch(dor);
                doa.Journal = journal;
                // The batch is posted through the base object with parameter "B".
                base.BasePost(doa, "B", null);
            }
        }

        public void Validate() {
            foreach (borAccountJournal bor in _list) {
                if (bor.Balance != decimal.Zero) {
                    bor.Validate();
                }
            }
            // Unlike Calc, this refreshes the indirect total without raising a change
            // notification.
            CalcIndirect();
        }

        public void ValidateAccount() {
            // Nothing happens until the transaction's customer is resolved. After that, each
            // indirect entry for that customer is removed through Delete, recalculating each time.
            // The matches are copied first because Delete changes the list during the loop.
            if (!TRAN.CustomerResolved) return;
            var old = _list.Where(Filter).ToList();
            foreach (var obj in old) {
                Delete(obj);
            }
        }


        #region Subtotal


        public void Calculate() { Calc(); }

        internal void Calc() {
            CalcIndirect();
            base.NotifyChange(null);
        }

        private void CalcIndirect() {
            // An empty list gives zero.
            _indirect = _list.Select(x => x.Balance).Sum();
        }

        internal decimal SumAccountBalance(int accountID, int excludedID) {
            // The entry with sequence excludedID is left out, so a caller gets the total of the other
            // entries on the same AccountID. SumCustomerBalance matches on CustomerID instead.
            decimal result = _list.Where(it => it.AccountID == accountID && it.IndirectID != excludedID).Select(it => it.BalanceACY).Sum();
            return result;
        }

        internal decimal SumCustomerBalance(int customerID, int excludedID) {
            // Same as SumAccountBalance, but matching CustomerID.
            decimal result = _list.Where(it => it.CustomerID == customerID && it.IndirectID != excludedID).Select(it => it.BalanceACY).Sum();
            return result;
        }

        private bool Filter(borAccountJournal it) {
            return it.CustomerID == TRAN.ArCustomer.ID;
        }


        #endregion

        #region Host vars

        private borAccountJournal      _bor;
        private BindingList<borAccountJournal> _list;
        /// <summary>
        /// Sum of the indirect entry balances, refreshed by CalcIndirect.
        /// </summary>
        private decimal                _indirect;
        private string                 _guid;
        /// <summary>
        /// Last sequence number handed out by Add; it only increases.
        /// </summary>
        private int                    _seq;
        private DateTime               _postdate;
        private AccountLedgerType      _ledpos;

        #endregion

    }

    #endregion

}
