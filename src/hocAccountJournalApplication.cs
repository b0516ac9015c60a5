/*
 * Keeps, for each ledger entry ID, the amount of an account journal to apply against that entry,
 * along with the running total of those amounts. SetAmount drops amounts whose sign does not match
 * the journal, caps each new amount at what the other applications leave of the amount to apply,
 * and then stores or removes it, updating the total in step. SaveState copies the map so that
 * RestoreState can put it back later, and DiscardState drops the copy. GetRecords turns the map
 * into sorted records.
 */
#region File

using System;
using System.Collections.Generic;
using System.Linq;

using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;

#endregion File

namespace MELDADEX.RMS.AR.BO
{
    public class hocAccountJournalApplication
    {
        /// <summary> Бизнес объект - проводка по счету. </summary>
        private readonly borAccountJournal journal;

        /// <summary> Зачисленные проводки. </summary>
        private Dictionary<Int32, decimal> applications;

        /// <summary>Вспомогательный буфер.</summary>
        private Dictionary<Int32, decimal> backup;

        /// <summary>Суммарная величина зачета до и/или после начала редактирования полиса (величина, которая применяется к проводкам).</summary>
        private decimal appliedTotal;

        /// <summary>Признак изменения зачетов.</summary>
        private Boolean changed;

        /// <summary>
        /// Plain flag kept for callers; nothing in this class reads it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Boolean updateAmount;

        #region Constructor

        internal hocAccountJournalApplication(borAccountJournal parent) : base()
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            this.journal = parent;

            this.applications = new Dictionary<Int32, decimal>();
            this.backup = null;
            this.changed = false;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Книга проводок по счету.
        /// </summary>
        internal borAccountJournal Journal
        {
            get
            {
                return this.journal;
            }
        }

        /// <summary>
        /// ID счета
        /// </summary>
        public Int32 AccountID
        {
            get
            {
                return this.journal.AccountID;
            }
        }

        /// <summary>
        /// ID валюты счета
        /// </summary>
        public Int32 CurrencyID
        {
            get
            {
                return this.journal.AccountCurrencyID;
            }
        }

        public Boolean Positive
        {
            get
            {
                return this.journal.Positive;
            }
        }

        public DateTime PostingDate
        {
            get
            {
                return this.journal.PostingDate;
            }
        }

        public decimal Amount
        {
            get
            {
                return this.journal.AmountToApply;
            }
        }

        public decimal Balance
        {
            get
            {
                // Uses the stored total, so 100 to apply with 70 applied gives 30. The total is
                // kept in step by SetAmount and Clear and is resummed by UpdateTotal and
                // RestoreState.
                return this.journal.AmountToApply - this.appliedTotal;
            }
        }

        /// <summary>
        /// Надо ли отображать зачеты.
        /// </summary>
        public Boolean Required
        {
            get
            {
                // Manual application never shows the list. Premium entries also need a known,
                // negative account balance. In every remaining case the list is needed only when
                // there is a non-zero amount to apply.
                if (this.journal.ApplicationMethod == AccountApplicationMethod.Manual)
                    return false;
                if (this.journal.LedgerType == AccountLedgerType.Premium)
                {
                    Decimal? balance = this.journal.AccountBalance;
                    if (!balance.HasValue || balance.Value >= Decimal.Zero)
                        return false;
                }
                return this.journal.AmountToApply != Decimal.Zero;
            }
        }

        /// <summary>
        /// Индикатор скручивания проводки.
        /// </summary>
        public Boolean UpdateAmount
        {
            get
            {
                return this.updateAmount;
            }
            set
            {
                this.updateAmount = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Задает величину зачета для указанного счета.
        /// </summary>
        /// <param name="id">ID проводки.</param>
        /// <param name="amount">Сумма к зачету.</param>
        internal void SetAmount(Int32 id, Decimal? amount)
        {
            // Set first, so a later UpdateTotal resums even when this call changes nothing.
            this.changed = true;

            // An amount with the wrong sign for the journal becomes null: a negative amount for a
            // positive journal, or a positive one for a negative journal. Any amount at all
            // becomes null when there is nothing to apply. A null amount removes an existing
            // application further down.
            if (amount.HasValue && 
                amount.Value != Decimal.Zero && 
                ((this.Positive && amount.Value < Decimal.Zero) || (!this.Positive && amount.Value > Decimal.Zero) || this.Amount == Decimal.Zero))
                amount = default(decimal?);
            decimal? amount_orig = this.GetAmount(id);
            decimal applied = this.appliedTotal;
            // applied becomes the total of all the other entries, so the cap ignores this entry's
            // old value.
            if (amount_orig != null)
                applied = applied - amount_orig.Value;
            // Cap example: with Amount 100 and a total of 80, of which this entry holds 30, the
            // others hold 50. Asking for 70 gives (100 - 50 - 70) * 100 = -2000, which is below
            // zero, so 50 is stored and the total becomes 100. Multiplying by Amount keeps the
            // test right for negative journals.
            if (amount.HasValue && amount.Value != Decimal.Zero && (this.Amount - applied - amount.Value) * this.Amount < Decimal.Zero)
                amount = this.Amount - applied;
            // A non-zero amount replaces any old value for the ID, while null or zero falls
            // through to removal.
            if (amount.HasValue && amount.Value != Decimal.Zero)
            {
                this.applications[id] = amount.Value;
                this.appliedTotal = applied + amount.Value;
                return;
            }
            // With no old value and nothing to store, the map and the total stay as they were.
            if (amount_orig != null)
            {
                this.applications.Remove(id);
                this.appliedTotal = applied;
                return;
            }
        }

        /// <summary>
        /// Проверяет наличие зачета для указанного счета.
        /// </summary>
        /// <param name="id">ID проводки.</param>
        internal Boolean HasAmount(Int32 id)
        {
            return this.applications.ContainsKey(id);
        }

        /// <summary>
        /// Возвращает величину зачета для указанного счета.
        /// </summary>
        /// <param name="id">ID проводки.</param>
        internal decimal? GetAmount(Int32 id)
        {
            decimal amount;
            if (this.applications.TryGetValue(id, out amount))
                return amount;
            return default(Decimal?);
        }

        internal void Clear()
        {
            this.changed = true;
            this.appliedTotal = Decimal.Zero;

            this.applications.Clear();
        }

        internal Dictionary<Int32, decimal> GetApplications()
        {
            // Returns a copy, so callers can change it without touching the applications held
            // here.
            return new Dictionary<Int32, decimal>(this.applications);
        }

        internal recAccountJournalApplication[] GetRecords()
        {
            List<recAccountJournalApplication> recs = new List<recAccountJournalApplication>();
            foreach (KeyValuePair<Int32, decimal> pair in this.applications)
            {
                recAccountJournalApplication rec = new recAccountJournalApplication();
                rec.ID = pair.Key;
                rec.Amount = pair.Value;
                recs.Add(rec);
            }
            recs.Sort(recAccountJournalApplication.Compare);
            // Gives null rather than an empty array when there are no applications.
            if (recs.Count > 0)
                return recs.ToArray();
            return null;
        }

        #endregion Methods

        #region Work methods

        internal void UpdateTotal()
        {
            // Resums only after SetAmount or Clear has set the changed flag, and then clears the
            // flag.
            if (!this.changed)
                return;
            this.appliedTotal = this.applications.Values.Sum();
            this.changed = false;
        }

        internal void SaveState()
        {
            this.backup = new Dictionary<Int32, decimal>(this.applications);
        }

        internal void RestoreState()
        {
            // Needs an earlier SaveState, because with no backup the null map makes the Sum call
            // throw. The saved dictionary itself becomes the live one, so later edits change it. A
            // second RestoreState therefore needs a fresh SaveState to return to an earlier point.
            this.applications = this.backup;
            this.appliedTotal = this.applications.Values.Sum();
        }

        internal void DiscardState()
        {
            // After this, RestoreState has no backup to return to until SaveState is called again.
            this.backup = null;
        }

        #endregion Work methods
    }
}
