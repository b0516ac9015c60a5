/*
 * Builds the report model for one statement from a posted result: header, account, ledger entries
 * with their details and items, and overdue entries grouped by age. The constructor does all the
 * loading in a fixed order. First it indexes ledger entries by ID and by document ID, then it
 * attaches details and items through those indexes. It then drops settled undone entries and ages
 * overdue balances into rndDUE. The properties only read what the constructor built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.RMS.BO;
using MELDADEX.AR.DB;
using MELDADEX.AR.BO;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.AR.BO
{
    public class rorStatementBase : rorBase
    {
        roStatementBase roSTT;

        recStatementBase recHEAD;
        rorStatementBaseAccount rorACC;
        List<rorStatementBaseLedger> rorLDG;
        List<rorStatementBaseEntry> rorOVD;
        List<rorStatementBaseLedgerOverDue> rorDUE;

        /// <summary>
        /// Indexes 0 to 3 hold overdue balances by 30-day age period, index 4 holds the overdue
        /// total, and index 5 holds the overdue total that is on hold.
        /// </summary>
        decimal[] rndDUE = new decimal[6];

         internal rorStatementBase(roStatementBase parent, roaStatementBase roa)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if ((roa == null) || (roa.Header == null) || (roa.Account == null))
                throw new ArgumentNullException("record");

            this.roSTT = parent;
            this.recHEAD = roa.Header;
            this.rorACC = new rorStatementBaseAccount(parent.HEAD, roa.Account);

            // dicLDG finds entries by ledger ID for details, and dicREF finds them by document ID
            // for items; a later entry with the same key replaces the earlier one.
            Dictionary<int, rorStatementBaseLedger> dicLDG = new Dictionary<int, rorStatementBaseLedger>();
            Dictionary<int, rorStatementBaseLedger> dicREF = new Dictionary<int, rorStatementBaseLedger>();

            this.rorDUE = new List<rorStatementBaseLedgerOverDue>();
            rorStatementBaseLedger srdLDG;
            Dictionary<int, rorStatementBaseLedgerOverDue> dicDUE = new Dictionary<int, rorStatementBaseLedgerOverDue>();
            Dictionary<int, rorStatementBaseLedgerOverDue> dicUSE = new Dictionary<int, rorStatementBaseLedgerOverDue>();


            this.rorLDG = new List<rorStatementBaseLedger>();
            #region Load entries

            if (roa.Ledger != null)
            {
                foreach (dorAccountLedgerBase dlsLDG in roa.Ledger)
                {
                    srdLDG = new rorStatementBaseLedger(parent.HEAD, dlsLDG);

                    dicLDG[srdLDG.ID] = srdLDG;

                    // Invoice documents qualify with any DocumentID, even 0, but credit memos only
                    // with a nonzero one. The ledger type must also be Invoice or CreditMemo.
                    if ((((srdLDG.DocumentID != 0) && (srdLDG.DocumentType == AccountDocumentType.CreditMemo)) || (srdLDG.DocumentType == AccountDocumentType.Invoice)) &&
                        ((srdLDG.LedgerType == AccountLedgerType.Invoice) || (srdLDG.LedgerType == AccountLedgerType.CreditMemo)))
                        dicREF[srdLDG.DocumentID] = srdLDG;

                    rorLDG.Add(srdLDG);
                }
            }

            if (roa.Detail != null)
            {
                // A detail whose LedgerEntryID matches no loaded entry is dropped.
                foreach (dorAccountLedgerDetail dlsDTL in roa.Detail)
                    if (dicLDG.TryGetValue(dlsDTL.LedgerEntryID, out srdLDG))
                        srdLDG.Append(dlsDTL);
            }

            if (roa.Item != null)
            {
                // An item's TransactionNumber is matched against the document IDs indexed in
                // dicREF.
                foreach (recStatementItem itmTRX in roa.Item)
                    if (dicREF.TryGetValue(itmTRX.TransactionNumber, out srdLDG))
                        srdLDG.Append(itmTRX);
            }

            // Runs only after details and items are attached, and removes each entry for which
            // removeIteam returns true.
            rorLDG.RemoveAll(i => this.removeIteam(i));

            #endregion
            #region Load dues

            rorStatementBaseLedgerOverDue rorREF=null;
            this.rorOVD = new List<rorStatementBaseEntry>();

            if (roa.Ovedue != null)
            {
                foreach (dorAccountLedgerBase dlsDUE in roa.Ovedue)
                {
                    // Counts whole days from the due date to the closing date, using dates only.
                    // For example, 75 days gives period 2, and 130 days gives 4, which is capped
                    // to 3.
                    int daysOver = (this.recHEAD.ClosingDate.Date - dlsDUE.DueDate.Date).Days;
                    int period = daysOver / 30;

                    if (period > 3)
                        period = 3;

                    // Each balance goes into its period and into the total; index 5 gets it too
                    // only when a hold reason is set.
                    this.rndDUE[period] += dlsDUE.BalanceACY;
                    this.rndDUE[4] += dlsDUE.BalanceACY;

                    if (dlsDUE.HoldReasonID != 0)
                        this.rndDUE[5] += dlsDUE.BalanceACY;

                    // Each overdue record gives both a flat entry in rorOVD and an extended entry
                    // in rorDUE, and only the extended one receives items.
                    rorOVD.Add(new rorStatementBaseEntry(parent.HEAD, dlsDUE));

                    rorREF = new rorStatementBaseLedgerOverDue(parent.HEAD, dlsDUE);
                    dicDUE[rorREF.ID] = rorREF;

                    if ((((rorREF.DocumentID != 0) && (rorREF.DocumentType == AccountDocumentType.CreditMemo)) || (rorREF.DocumentType == AccountDocumentType.Invoice)) &&
                        ((rorREF.LedgerType == AccountLedgerType.Invoice) || (rorREF.LedgerType == AccountLedgerType.CreditMemo)))
                        dicUSE[rorREF.DocumentID] = rorREF;

                    rorDUE.Add(rorREF);
                }
                // Overdue items are attached only when overdue entries were loaded, since this
                // loop is inside that check.
                if (roa.ItemOverdue != null)
                {
                    foreach (recStatementItem itmTRX in roa.ItemOverdue)
                        if (dicUSE.TryGetValue(itmTRX.TransactionNumber, out rorREF))
                            rorREF.Append(itmTRX);
                }
            }

            #endregion
        }

        /// <summary>
        /// Adds one sample invoice of 100 with one item to the ledger list, replaces rorOVD with
        /// one entry and adds one entry to rorDUE. It relies on the constructor having created
        /// rorLDG and rorDUE. rndDUE is not changed, so the balance properties do not include the
        /// sample.
        /// </summary>
        public void PrepareDummyData(int accountID)
        {
            dorAccountLedgerBase dlsLDG = new dorAccountLedgerBase
            {
                AccountID = accountID,
                AmountACY = 100.00m,
                Balance = 100.00m,
                CustomerID = accountID,
                DocumentType = AccountDocumentType.Invoice,
                DocumentID = 1111
            };

            recStatementItem itmTRX = new recStatementItem
            {
                Description = "test item",
                ItemLookupCode = "0000000123",
                ItemID = 111,
                Price = 100.0m,
                Quantity = 1
            };

            rorStatementBaseLedger rorLDG = new rorStatementBaseLedger(this.roSTT.HEAD, dlsLDG);

            rorLDG.Append(itmTRX);

            this.rorLDG.Add(rorLDG);

            rorOVD = new List<rorStatementBaseEntry>();
            rorOVD.Add(new rorStatementBaseEntry(this.roSTT.HEAD, dlsLDG));

            rorStatementBaseLedgerOverDue rorDUE = new rorStatementBaseLedgerOverDue(roSTT.HEAD, dlsLDG);
            rorDUE.Append(itmTRX);
            this.rorDUE.Add(rorDUE);
        }

        internal roStatementBase Owner
        {
            get { return this.roSTT; }
        }

        #region Header

        public rorCompanyInformation Company
        {
            get { return this.Owner.HEAD.Company; }
        }

        public rorStatementBaseAccount Account
        {
            get { return this.rorACC; }
        }

        public System.Collections.IEnumerable Ledger
        {
            get { return this.rorLDG; }
        }

        public System.Collections.IEnumerable Ovedue
        {
            get { return this.rorOVD; }
        }

        public System.Collections.IEnumerable OverDueExt
        {
            get { return this.rorDUE; }
        }

        public string ID
        {
            // The closing date uses the short date format of the current culture.
            get { return String.Format("{0}:{1:d}", this.rorACC.ID, this.recHEAD.ClosingDate); }
        }

        public int? Number
        {
            get { return this.recHEAD.Number; }
        }

        public DateTime? StartingDate
        {
            get { return this.recHEAD.StartingDate; }
        }

        public DateTime ClosingDate
        {
            get { return this.recHEAD.ClosingDate; }
        }

        public decimal PreviousBalance
        {
            get { return this.recHEAD.PreviousBalance; }
        }

        public decimal ClosingBalance
        {
            get { return this.recHEAD.ClosingBalance; }
        }

        public decimal AvailableCredit
        {
            // For example, a credit limit of 1000 and a closing balance of 250 give 750.
            get { return this.rorACC.CreditLimit - this.recHEAD.ClosingBalance; }
        }

        public decimal BalanceDue
        {
            get { return this.rndDUE[4]; }
        }

        public decimal BalanceNotDue
        {
            // Whatever part of the closing balance is not in the overdue total.
            get { return this.recHEAD.ClosingBalance - this.rndDUE[4]; }
        }

        public decimal BalanceDueOnHold
        {
            get { return this.rndDUE[5]; }
        }

        public decimal BalanceDuePeriod1
        {
            get { return this.rndDUE[0]; }
        }

        public decimal BalanceDuePeriod2
        {
            get { return this.rndDUE[1]; }
        }

        public decimal BalanceDuePeriod3
        {
            get { return this.rndDUE[2]; }
        }

        public decimal BalanceDuePeriod4
        {
            get { return this.rndDUE[3]; }
        }

        public string DunningNotice
        {
            get
            {
                // Picks the oldest period with a positive balance. For example, if only index 1 is
                // positive the notice is Get(2), and if none is positive it is Get(0).
                for (int i = 3; i >= 0; i--)
                {
                    if (this.rndDUE[i] > decimal.Zero)
                        return this.Owner.HEAD.CH.Statement.DunningNotice.Get(i + 1);
                }

                return this.Owner.HEAD.CH.Statement.DunningNotice.Get(0);
            }
        }

        private bool removeIteam(rorStatementBaseLedger i)
        {
            // True, meaning remove, only for a non-null entry with zero balance, a nonzero
            // UndoReasonID and a non-null Initial.
            return !(i == null || i.BalanceACY != decimal.Zero || i.UndoReasonID == 0 || i.Initial == null);
        }




        #endregion
    }
}
