/*
 * Holds the payment lines into which an account journal's balance is split, and keeps their
 * running total. Each line starts as a new record dated with the journal's due date. Setting a
 * line's Amount rounds it and caps it against what the other lines leave of the journal balance.
 * The collection then recalculates the total and notifies the journal, and deleting a line
 * triggers the same recalculation. ValidateEntries validates every line and resums the total, and
 * a flag skips that work until the next recalculation clears it.
 */
#region File

using System;
using System.Collections.Generic;
using System.Linq;

using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

#endregion File

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// <see cref="bocAccountJournalPayment"/> - родительский объект для ссылок <see cref="borAccountJournalPayment"/> на платежи счета.
    /// </summary>
    public class bocAccountJournalPayment : bocBase<borAccountJournalPayment, dorAccountJournalPayment>
    {
        /// <summary> Бизнес объект - проводка по счету. </summary>
        private readonly borAccountJournal journal;

        /// <summary> Суммарная сумма платежей. </summary>
        private decimal amountToPay;

        /// <summary> The entries are valid. </summary>
        private bool validated;

        /// <summary>
        /// Hidden from the debugger. Required is true only when this is above zero, so zero or a
        /// negative value means no payments are shown.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Int32 paymentProfile;

        #region Constructor

        internal bocAccountJournalPayment(borAccountJournal parent) : base()
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            this.journal = parent;
            this.amountToPay = 0;
            this.validated = false;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Проводка по счету.
        /// </summary>
        internal borAccountJournal Journal
        {
            get
            {
                return this.journal;
            }
        }

        /// <summary>
        /// ID профайла для выбора
        /// </summary>
        public Int32 PaymentProfile
        {
            get
            {
                return paymentProfile;
            }
            set
            {
                paymentProfile = value;
            }
        }

        /// <summary>
        /// Надо ли отображать Платежи.
        /// </summary>
        public Boolean Required
        {
            get
            {
                return (PaymentProfile > 0);
            }
        }

        /// <summary>
        /// Сумма счета
        /// </summary>
        public decimal Amount
        {
            get
            {
                // Reads the journal balance live on each call, so the cap in
                // borAccountJournalPayment.Amount always uses the current balance.
                return this.journal.Balance;
            }
        }

        /// <summary>
        /// Сумма к оплате
        /// </summary>
        public decimal AmountToPay
        {
            get
            {
                return this.amountToPay;
            }
        }

        /// <summary>
        /// Оставшаяся по счету сумма к оплате
        /// </summary>
        public decimal Balance
        {
            get
            {
                // Remaining amount, e.g. a journal balance of 100 with lines totalling 70 gives
                // 30. It uses the stored total, which changes only through RecalculateTotals,
                // ValidateEntries and Reset.
                return this.journal.Balance - this.amountToPay;
            }
        }

        /// <summary>
        /// Сумма к оплате в валюте проводки.
        /// </summary>
        public decimal AmountToPayACY
        {
            get
            {
                return this.amountToPay;
            }
        }

        #endregion Properties

        #region Methods

        internal dorAccountJournalPayment[] GetRecords()
        {
            return this.Pack(true);
        }

        /// <summary>
        /// Расчет суммы к оплате.
        /// </summary>
        public void Calculate()
        {
            // Calculating means starting over here: all lines are removed, the total returns to
            // zero and the validated flag is cleared.
            this.Reset();
        }

        internal void Reset()
        {
            this.validated = false;
            this.amountToPay = 0;

            this.List.Clear();
        }

        #endregion Methods

        #region New/Delete

        /// <summary>
        /// Добавить краткую запись платежа.
        /// </summary>
        /// <returns></returns>
        public borAccountJournalPayment Add()
        {
            // The new line is added without a recalculation. AmountToPay picks it up once its
            // Amount is set or another line is deleted.
            borAccountJournalPayment item = new borAccountJournalPayment(this);
            this.AddCore(item);
            return item;
        }

        /// <summary>
        /// Удалить краткую запись платежа.
        /// </summary>
        /// <param name="bor"></param>
        public void Delete(borAccountJournalPayment bor)
        {
            this.DeleteCore(bor);

            // Recalculating after removal lowers the total, which makes room under the cap for the
            // remaining lines.
            this.RecalculateTotals();
        }

        internal void RecalculateTotals()
        {
            // Clearing the flag makes the next ValidateEntries run again. The order matters: the
            // total is resummed before journal.NotifyPaymentProfile is called.
            validated = false;
            this.CalculateAmountToPay();

            journal.NotifyPaymentProfile();
        }

        #endregion New/Delete

        #region Validation

        private void CalculateAmountToPay()
        {
            // Sums Amount over all lines, so an empty collection gives 0.
            this.amountToPay = this.Select(x => x.Amount).Sum();
        }

        internal void ValidateEntries()
        {
            // Skipped while nothing has called RecalculateTotals or Reset since the last full run.
            if (validated)
                return;
            foreach (borAccountJournalPayment item in this)
            {
                item.Validate();
            }
            this.CalculateAmountToPay();

            validated = true;
        }

        #endregion Validation

        internal void SaveState()
        {
        }

        internal void RestoreState()
        {
        }

        internal void DiscardState()
        {
        }
    }

    /// <summary>
    /// <see cref="borAccountJournalPayment"/> - ссылка на платеж счета.
    /// </summary>
    public class borAccountJournalPayment : borBase<dorAccountJournalPayment>, IRecordDelete
    {
        private bocAccountJournalPayment collection;

        #region Constructor

        internal borAccountJournalPayment(bocAccountJournalPayment parent) : base()
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            this.collection = parent;
            // The due date is copied from the journal when the line is made, so a later change to
            // the journal's due date does not move existing lines.
            dorAccountJournalPayment dor = new dorAccountJournalPayment();
            dor.RecState = DataRecState.New;
            dor.DueDate = parent.Journal.DueDate;
            this.RecordInit(dor);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Родительская коллекция.
        /// </summary>
        internal bocAccountJournalPayment Collection
        {
            get
            {
                return this.collection;
            }
        }

        public override Int32 ID
        {
            get
            {
                return this.REC.ID;
            }
        }

        public DateTime DueDate
        {
            get
            {
                return this.REC.DueDate;
            }
            set
            {
                this.REC.DueDate = value;
                this.RegisterChange("DueDate");
            }
        }

        public String Reference
        {
            get
            {
                return this.REC.Reference;
            }
            set
            {
                this.REC.Reference = value;
                this.RegisterChange("Reference");
            }
        }

        public String Description
        {
            get
            {
                return this.REC.Description;
            }
            set
            {
                this.REC.Description = value;
                this.RegisterChange("Description");
            }
        }

        public decimal Amount
        {
            get
            {
                return this.REC.Amount;
            }
            set
            {
                // Rounded first using the core setting's decimals, so the cap below compares
                // rounded amounts.
                Decimal val = Math.Round(value, this.Collection.Journal.ParentJournal.CH.CoreSettings.General.Rounding.Amount);
                // Worked cap: with a journal balance of 100 and a total of 70, of which this line
                // holds 20, the others hold 50. Asking for 60 gives (100 - 50 - 60) * 100 = -1000,
                // which is below zero, so the value becomes 100 - 70 + 20 = 50. Multiplying by the
                // balance keeps the test right for negative balances, and a balance of 0 never
                // caps.
                if ((this.Collection.Amount - (this.Collection.AmountToPay - this.REC.Amount) - val) * this.Collection.Amount < Decimal.Zero)
                    val = this.Collection.Amount - this.Collection.AmountToPay + this.REC.Amount;

                this.REC.Amount = val;
                this.RegisterChange("Amount");

                // The total is refreshed at once, so the next line's cap and AmountToPay see it.
                this.Collection.RecalculateTotals();
            }
        }

        public double AmountPCT
        {
            get
            {
                // Share of the journal balance in percent, e.g. 50 of 200 gives 25.0. A balance of
                // zero makes the decimal division throw DivideByZeroException.
                return (Double)(this.Amount * 100 / this.Collection.Amount);
            }
            set
            {
                // Goes through Amount, so a percentage is also rounded and capped. For example, 40
                // percent of 200 asks for 80.
                this.Amount = this.Collection.Amount * (Decimal)value / 100;
            }
        }

        #endregion Properties

        #region Methods

        #endregion Methods

        #region New/Delete

        public void Validate()
        {
        }

        public void Delete()
        {
            // Removal is done by the collection, which also recalculates the totals and notifies
            // the journal.
            this.Collection.Delete(this);
        }

        #endregion New/Delete
    }
}
