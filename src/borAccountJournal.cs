/*
 * Holds one accounts-receivable journal entry as a dorAccountJournal record. It resolves its
 * customer, billing account, reason codes and payment terms through the parent journal, and keeps
 * the amount and balance figures in three mirrored columns. An entry starts empty in Register
 * mode, or is built from an existing ledger entry to apply, unapply or undo it. AttachBatch can
 * tie it to a batch, where indirect entries share the batch total. Owned application and payment
 * collections follow the record's begin, cancel and end edit cycle. Validation results are cached
 * in flags that changes clear, and Post validates before handing the entry to the parent journal.
 */
using System;
using System.Data.SqlTypes;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.BO;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Journal entry object with a mode-dependent life cycle; IRecordDelete is served by Delete,
    /// which only acts on indirect batch entries.
    /// </summary>
    public class borAccountJournal : borBase<dorAccountJournal>, IRecordDelete
    {
        /// <summary>
        /// Owner of this entry; supplies account lookups, the dictionary of reason codes and
        /// payment terms, core settings, access checks, and performs the actual posting.
        /// </summary>
        private boAccountJournal parentJournal;
        /// <summary>
        /// Fixed at construction; Register and Undo enable status and credit checks, Apply and
        /// Unapply skip them and change how balances are seeded.
        /// </summary>
        private borAccountJournalMode journalMode;
        /// <summary>
        /// Set only by AttachBatch; stays null for entries not tied to a batch, and every
        /// batch-related call below is guarded by a null check or by the indirect flag.
        /// </summary>
        private boAccountJournalBatch batch;
        /// <summary>
        /// Identity of an indirect entry within its batch; the IndirectID setter ignores writes
        /// unless indirect is true, and ID returns it in place of REC.ID for indirect entries.
        /// </summary>
        private int indirectID;
        private bool indirect;
        /// <summary>
        /// Customer account chosen for the entry; may differ from account when the customer has a
        /// separate billing account.
        /// </summary>
        private borAccount customer;
        /// <summary>
        /// Billing account that carries the balance; CustomerID != AccountID is the test used
        /// throughout for a separate billing account.
        /// </summary>
        private borAccount account;
        /// <summary>
        /// Lazily loaded reason lookups; RecordBuild drops any whose ID no longer matches the
        /// record so the lazy getters reload them.
        /// </summary>
        private lorReasonCode reason;
        private lorReasonCode holdReason;
        private lorReasonCode undoReason;
        private IAccountLinkContact rmsContact;
        /// <summary>
        /// Lower bound for PostingDate; starts at the smallest SQL Server datetime and is raised to
        /// the source posting date when built from a ledger entry.
        /// </summary>
        private DateTime minimumDate;
        /// <summary>
        /// Cache flags for ValidateJournal/Validate; the RegisterChange override clears
        /// recordValidated, and the Amount and Balance setters clear creditValidated.
        /// </summary>
        private bool recordValidated;
        private bool creditValidated;
        /// <summary>
        /// Message of the last failed Validate call, returned by GetDataErrorInfo; cleared on every
        /// registered change and at the start of Validate.
        /// </summary>
        private String errorInfo;
        /// <summary>
        /// When true the Summary properties report the customer's figures rather than the billing
        /// account's; the setter only accepts true for a separate customer.
        /// </summary>
        private bool customerSummary;
        private hocAccountJournalApplication application;
        private bocAccountJournalPayment payment;

        /// <summary>
        /// Creates a blank Register-mode entry for the given parent, posting today with the due
        /// date equal to the posting date and the parent's store.
        /// </summary>
        internal borAccountJournal(boAccountJournal parent)
        {
            indirectID = 0;
            indirect = false;
            rmsContact = null;
            // Smallest value the SQL Server datetime type holds, so any date stored later is
            // within range for the database.
            minimumDate = SqlDateTime.MinValue.Value;
            recordValidated = false;
            creditValidated = false;
            errorInfo = null;
            customerSummary = false;
            if (parent == null)
                throw new ArgumentNullException("parent");
            journalMode = borAccountJournalMode.Register;
            parentJournal = parent;
            application = new hocAccountJournalApplication(this);
            payment = new bocAccountJournalPayment(this);
            dorAccountJournal dor = new dorAccountJournal();
            dor.RecState = DataRecState.Unchanged;
            dor.PostingDate = DateTime.Today;
            // Keeps today from falling below the lower bound; with the initial bound this never
            // triggers, but it keeps the rule uniform with the other constructor.
            if (dor.PostingDate < minimumDate)
                dor.PostingDate = minimumDate;
            dor.DueDate = dor.PostingDate;
            dor.StoreID = parent.StoreID;
            // RecordInit takes ownership of the prepared record; RecState Unchanged marks it as
            // not yet edited.
            RecordInit(dor);
        }

        /// <summary>
        /// Builds an entry from an existing ledger line for Apply, Unapply or another non-Register
        /// mode such as Undo; Unapply also needs the ledger detail line being reversed.
        /// </summary>
        internal borAccountJournal(boAccountJournal parent, borAccountJournalMode mode, borAccountLedgerBase ledger, borAccountLedgerDetail detail = null)
        {
            indirectID = 0;
            indirect = false;
            rmsContact = null;
            minimumDate = SqlDateTime.MinValue.Value;
            recordValidated = false;
            creditValidated = false;
            errorInfo = null;
            customerSummary = false;
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (ledger == null)
                throw new ArgumentNullException("ledger");
            // Only Unapply reads from detail, so the check is limited to that mode.
            if (mode == borAccountJournalMode.Unapply && detail == null)
                throw new ArgumentNullException("detail");
            journalMode = mode;
            parentJournal = parent;
            application = new hocAccountJournalApplication(this);
            payment = new bocAccountJournalPayment(this);
            // Resolves the billing account first; a missing account aborts construction with a
            // validation error naming the ledger's account ID.
            account = parentJournal.Account.Get(ledger.AccountID, borAccountViewMode.Full);
            if (account == null)
                throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhSysRecord.Field.ID, ledger.AccountID));
            // Looks up the customer only when it differs from the billing account; when the lookup
            // fails or is skipped, customer falls back to the billing account.
            customer = (ledger.CustomerID != ledger.AccountID) ? parentJournal.Account.Get(ledger.CustomerID, borAccountViewMode.Full) : null;
            if (customer == null)
                customer = account;
            dorAccountJournal dor = new dorAccountJournal();
            // Copies the ledger's identity and descriptive fields; the mode branches below then
            // pick the dates and balances.
            dor.ID = ledger.ID;
            dor.AccountID = ledger.AccountID;
            dor.CustomerID = ledger.CustomerID;
            dor.StoreID = ledger.StoreID;
            dor.DueDate = ledger.DueDate;
            dor.LedgerType = ledger.LedgerType;
            dor.Description = ledger.Description;
            dor.ReasonID = ledger.ReasonID;
            dor.HoldReasonID = ledger.HoldReasonID;
            dor.CurrencyID = ledger.CurrencyID;
            dor.CurrencyFactor = ledger.CurrencyFactor;
            // Unapply posts on the detail's date and seeds the balance with the negated detail
            // amounts, so an applied amount of 40 becomes a balance of -40 to reverse it.
            if (mode == borAccountJournalMode.Unapply)
            {
                dor.PostingDate = detail.PostingDate;
                if (dor.PostingDate < minimumDate)
                    dor.PostingDate = minimumDate;
                else
                    minimumDate = dor.PostingDate;
                dor.Reference = detail.Reference;
                dor.Amount = ledger.Amount;
                dor.AmountLCY = ledger.AmountLCY;
                dor.AmountACY = ledger.AmountACY;
                dor.Balance = -detail.Amount;
                dor.BalanceLCY = -detail.AmountLCY;
                dor.BalanceACY = -detail.AmountACY;
                dor.ApplicationMethod = AccountApplicationMethod.App;
                // Records which detail line is being reversed.
                dor.UnapplyEntryID = detail.ID;
            }
            else
            {
                dor.PostingDate = ledger.PostingDate;
                if (dor.PostingDate < minimumDate)
                    dor.PostingDate = minimumDate;
                else
                    minimumDate = dor.PostingDate;
                dor.Reference = ledger.Reference;
                dor.Amount = ledger.Amount;
                dor.AmountLCY = ledger.AmountLCY;
                dor.AmountACY = ledger.AmountACY;
                // Apply keeps the ledger's open balance as is, so the full outstanding amount is
                // available to apply.
                if (mode == borAccountJournalMode.Apply)
                {
                    dor.Balance = ledger.Balance;
                    dor.BalanceLCY = ledger.BalanceLCY;
                    dor.BalanceACY = ledger.BalanceACY;
                    dor.ApplicationMethod = AccountApplicationMethod.Apply;
                }
                else
                {
                    // The remaining modes reverse the whole ledger line; a line posted on or
                    // before the account's closing date cannot be reversed and raises
                    // VAL_JOURNAL_UNDO.
                    if (account.ClosingDate.HasValue && ledger.PostingDate.Date <= account.ClosingDate.Value.Date)
                        throw new ValidationException(ResArText.Text("VAL_JOURNAL_UNDO"));
                    // Negates the open balance, so a ledger balance of 75 yields -75 for the
                    // reversal.
                    dor.Balance = -ledger.Balance;
                    dor.BalanceLCY = -ledger.BalanceLCY;
                    dor.BalanceACY = -ledger.BalanceACY;
                    dor.ApplicationMethod = AccountApplicationMethod.App;
                }
            }
            // In every mode, a posting date still before the billing account's closing date is
            // moved up to that closing date.
            if (account.ClosingDate.HasValue && dor.PostingDate < account.ClosingDate.Value)
                dor.PostingDate = account.ClosingDate.Value;
            RecordInit(dor);
        }

        /// <summary>
        /// Restores the record from serialized data; only REC is reinitialized here, the
        /// application and payment collections are not rebuilt from doa.
        /// </summary>
        protected override void ObjectSynch(object dat, string key)
        {
            doaAccountJournal doa = ConvertExt.ObjectToClass<doaAccountJournal>(dat);
            RecordInit(doa.REC);
        }

        protected override object ObjectExtract(string key)
        {
            return ExtractData();
        }

        /// <summary>
        /// Packs the record together with the application and payment child records into one
        /// transfer object; ObjectExtract returns exactly this.
        /// </summary>
        internal doaAccountJournal ExtractData()
        {
            doaAccountJournal doa = new doaAccountJournal(RecordPack());
            doa.Application = application.GetRecords();
            doa.Payment = payment.GetRecords();
            return doa;
        }

        /// <summary>
        /// Snapshots both child collections after the base record snapshot, so a cancel can restore
        /// all three together.
        /// </summary>
        protected override void RecordBeginEdit()
        {
            base.RecordBeginEdit();
            application.SaveState();
            payment.SaveState();
        }

        /// <summary>
        /// Rolls back record and children; when the entry belongs to a batch with a positive
        /// indirect ID the batch totals are recalculated because the restored amount may differ.
        /// </summary>
        protected override void RecordCancelEdit()
        {
            base.RecordCancelEdit();
            application.RestoreState();
            payment.RestoreState();
            if (batch != null && indirectID > 0)
                batch.Calc();
        }

        /// <summary>
        /// Commits the edit by discarding the children's saved snapshots.
        /// </summary>
        protected override void RecordEndEdit()
        {
            base.RecordEndEdit();
            application.DiscardState();
            payment.DiscardState();
        }

        /// <summary>
        /// Credit limit rule in force: when customer and billing account are the same, checks
        /// always use the account; otherwise the customer's own setting decides.
        /// </summary>
        public AccountCreditLimitCheck CreditLimitCheck
        {
            get
            {
                borAccount separateCustomer = (CustomerID != AccountID) ? customer : null;
                return (separateCustomer != null) ? separateCustomer.CreditLimitCheck : AccountCreditLimitCheck.Account;
            }
        }

        public borAccountJournalMode Mode
        {
            get { return journalMode; }
        }

        internal hocAccountJournalApplication JournalApplication
        {
            get { return application; }
        }

        public bool ApplicationRequired
        {
            get { return application.Required; }
        }

        public hocAccountJournalApplication GetApplication()
        {
            return application;
        }

        internal bocAccountJournalPayment JournalPayment
        {
            get { return payment; }
        }

        public bool PaymentRequired
        {
            get { return payment.Required; }
        }

        public bocAccountJournalPayment GetPayment()
        {
            return payment;
        }

        internal boAccountJournal ParentJournal
        {
            get { return parentJournal; }
        }

        public boAccountJournal GetParent()
        {
            return parentJournal;
        }

        public bool Indirect
        {
            get { return indirect; }
        }

        /// <summary>
        /// Writes are ignored for direct entries, so only indirect batch entries carry an indirect
        /// ID.
        /// </summary>
        internal int IndirectID
        {
            get
            {
                return indirectID;
            }
            set
            {
                if (!indirect)
                    return;
                indirectID = value;
            }
        }

        /// <summary>
        /// After the base rebuild, clears any cached account or reason object whose ID is zero or
        /// differs from the record, keeping the cache in step with REC.
        /// </summary>
        protected override void RecordBuild()
        {
            base.RecordBuild();
            if (customer != null && (REC.CustomerID == 0 || REC.CustomerID != customer.ID))
                customer = null;
            if (account != null && (REC.AccountID == 0 || REC.AccountID != account.ID))
                account = null;
            if (reason != null && (REC.ReasonID == 0 || REC.ReasonID != reason.ID))
                reason = null;
            if (holdReason != null && (REC.HoldReasonID == 0 || REC.HoldReasonID != holdReason.ID))
                holdReason = null;
            if (undoReason != null && (REC.UndoReasonID == 0 || REC.UndoReasonID != undoReason.ID))
                undoReason = null;
        }

        /// <summary>
        /// Indirect entries are identified by their batch-local ID, not by the record ID.
        /// </summary>
        public override int ID
        {
            get { return indirect ? indirectID : REC.ID; }
        }

        public int CustomerID
        {
            get { return REC.CustomerID; }
            // Zero clears the customer; any other value must resolve to an account or a validation
            // error is thrown before anything changes.
            set
            {
                borAccount found = null;
                if (value != 0)
                {
                    found = ParentJournal.Account.Get(value, borAccountViewMode.Full);
                    if (found == null)
                        throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhSysRecord.Field.ID, value));
                }
                SetCustomer(found);
            }
        }

        public String CustomerCode
        {
            get { return (customer != null) ? customer.Number : String.Empty; }
            // Same as CustomerID but resolves the account by its number; empty or null clears the
            // customer.
            set
            {
                borAccount found = null;
                if (!String.IsNullOrEmpty(value))
                {
                    found = ParentJournal.Account.Get(value, false, borAccountViewMode.Full);
                    if (found == null)
                        throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhAccount.Field.Number, value));
                }
                SetCustomer(found);
            }
        }

        /// <summary>
        /// Finds the customer through an external link; the link type and ID are written after
        /// SetCustomer so its reset of the record does not disturb them.
        /// </summary>
        public void SetCustomerByLink(AccountLinkType linkType, int linkID)
        {
            borAccount found = ParentJournal.Account.GetFor(linkType, linkID, borAccountViewMode.Full);
            if (found == null)
                throw new ValidationException(ResArText.Text("VAL_JOURNAL_LINK", rhAccountLink.Option.Value.LinkType(linkType), linkID));
            SetCustomer(found);
            REC.LinkType = linkType;
            REC.LinkID = linkID;
        }

        /// <summary>
        /// Central customer change: resolves the billing account, copies its application method,
        /// and resets amounts, balances, posting date and due date for the new account.
        /// </summary>
        private void SetCustomer(borAccount customerAccount)
        {
            borAccount billingAccount = customerAccount;
            if (customerAccount == null)
            {
                REC.CustomerID = 0;
                REC.AccountID = 0;
            }
            else
            {
                // A non-zero BillingAccount means charges go to another account; that account must
                // exist, otherwise a validation error is thrown.
                if (customerAccount.BillingAccount != 0)
                {
                    billingAccount = ParentJournal.Account.Get(customerAccount.BillingAccount, borAccountViewMode.Full);
                    if (billingAccount == null)
                        throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhSysRecord.Field.ID, customerAccount.BillingAccount), 1);
                }
                REC.CustomerID = customerAccount.ID;
                REC.AccountID = billingAccount.ID;
                if (billingAccount != null)
                    REC.ApplicationMethod = billingAccount.ApplicationMethod;
            }
            customer = customerAccount;
            account = billingAccount;
            // Amounts and balances are zeroed directly on REC, bypassing the Amount setter, so no
            // batch recalculation or payment reset happens here.
            REC.Amount = 0m;
            REC.AmountLCY = REC.Amount;
            REC.AmountACY = REC.Amount;
            REC.Balance = 0m;
            REC.BalanceLCY = REC.Balance;
            REC.BalanceACY = REC.Balance;
            // Posting date restarts at today, then is raised to minimumDate and to the billing
            // account's closing date if either is later.
            REC.PostingDate = DateTime.Today;
            if (REC.PostingDate < minimumDate)
                REC.PostingDate = minimumDate;
            DateTime? closingDate = (account != null) ? account.ClosingDate : null;
            if (closingDate.HasValue && REC.PostingDate < closingDate.Value)
                REC.PostingDate = closingDate.Value;
            // Due date depends on the new account's payment terms, so it is recomputed last.
            UpdateDueDate();
            RegisterChange(null);
        }

        public String CustomerName
        {
            get { return (customer != null) ? customer.Name : null; }
        }

        public String CustomerCompany
        {
            get { return (customer != null) ? customer.Company : null; }
        }

        public String CustomerFullName
        {
            get { return (customer != null) ? customer.FullName : null; }
        }

        public String CustomerAddressLine1
        {
            get { return (customer != null) ? customer.Address.Address1 : null; }
        }

        public String CustomerAddressLine2
        {
            get { return (customer != null) ? customer.Address.Address2 : null; }
        }

        public String CustomerAddressCity
        {
            get { return (customer != null) ? customer.Address.City : null; }
        }

        public String CustomerAddressState
        {
            get { return (customer != null) ? customer.Address.State : null; }
        }

        public String CustomerAddressZip
        {
            get { return (customer != null) ? customer.Address.Zip : null; }
        }

        public String CustomerAddressCountry
        {
            get { return (customer != null) ? customer.Address.Country : null; }
        }

        public String CustomerAddressPhone
        {
            get { return (customer != null) ? customer.Address.Phone : null; }
        }

        public String CustomerAddressMobile
        {
            get { return (customer != null) ? customer.Address.Mobile : null; }
        }

        public String CustomerAddressFax
        {
            get { return (customer != null) ? customer.Address.Fax : null; }
        }

        public String CustomerAddressEMail
        {
            get { return (customer != null) ? customer.Address.EMail : null; }
        }

        public String CustomerAddressHomePage
        {
            get { return (customer != null) ? customer.Address.HomePage : null; }
        }

        public int AccountID
        {
            get { return REC.AccountID; }
        }

        public String AccountCode
        {
            get { return (account != null) ? account.Number : String.Empty; }
        }

        public String AccountName
        {
            get { return (account != null) ? account.Name : null; }
        }

        public int AccountCurrencyID
        {
            get { return (account != null) ? account.CurrencyID : 0; }
        }

        public decimal AccountCreditLimit
        {
            get { return (account != null) ? account.CreditLimit : 0m; }
        }

        public decimal? AccountBalance
        {
            get { return (account != null) ? account.Balance : null; }
        }

        public decimal? AccountBalanceDue
        {
            get { return (account != null) ? account.BalanceDue : null; }
        }

        public DateTime? AccountClosingDate
        {
            get { return (account != null) ? account.ClosingDate : null; }
        }

        public decimal AccountClosingBalance
        {
            get { return (account != null) ? account.ClosingBalance : 0m; }
        }

        public AccountStatus AccountStatus
        {
            get { return (account != null) ? account.Status : AccountStatus.Closed; }
        }

        public bool CustomerSummary
        {
            get { return customerSummary; }
            set
            {
                // Turning the summary off is always accepted; turning it on only when the customer
                // is a separate account, otherwise the call is silently ignored.
                if (!value || CustomerID != AccountID)
                {
                    customerSummary = value;
                    NotifyChange(null);
                }
            }
        }

        /// <summary>
        /// Without both customer and account the summary reports Closed; otherwise it reports the
        /// status of whichever side CustomerSummary selects.
        /// </summary>
        public AccountStatus SummaryStatus
        {
            get
            {
                if (customer == null || account == null)
                    return AccountStatus.Closed;
                return CustomerSummary ? customer.Status : account.Status;
            }
        }

        /// <summary>
        /// Closing date and balance due are only shown for the billing account; in customer summary
        /// mode these return null.
        /// </summary>
        public DateTime? SummaryClosingDate
        {
            get
            {
                if (!CustomerSummary && account != null)
                    return account.ClosingDate;
                return null;
            }
        }

        public decimal? SummaryBalanceDue
        {
            get
            {
                if (!CustomerSummary && account != null)
                    return account.BalanceDue;
                return null;
            }
        }

        /// <summary>
        /// Customer summary reports the customer's CustomerBalance, otherwise the billing account's
        /// Balance; null until both accounts are known.
        /// </summary>
        public decimal? SummaryBalance
        {
            get
            {
                decimal? result = null;
                if (customer != null && account != null)
                    result = CustomerSummary ? customer.CustomerBalance : account.Balance;
                return result;
            }
        }

        public decimal? SummaryCreditLimit
        {
            get { return GetCreditLimit(CustomerSummary); }
        }

        public decimal? SummaryAvailableCredit
        {
            get { return CustomerSummary ? CustomerAvailableCredit : AccountAvailableCredit; }
        }

        /// <summary>
        /// Returns the limit that applies to the customer or to the billing account under the
        /// current credit limit rule, or null when that side is not checked.
        /// </summary>
        private decimal? GetCreditLimit(bool forCustomer)
        {
            decimal? result = null;
            if (customer != null && account != null)
            {
                AccountCreditLimitCheck creditLimitCheck = AccountCreditLimitCheck.Account;
                // Same choice as CreditLimitCheck: a shared customer and account always uses the
                // Account rule.
                if (CustomerID != AccountID)
                    creditLimitCheck = customer.CreditLimitCheck;
                // For the customer side, an Account rule means no customer limit applies, so null
                // is returned; any other rule returns the customer's limit.
                if (forCustomer)
                {
                    if (creditLimitCheck == AccountCreditLimitCheck.Account)
                        return null;
                    return new decimal?(customer.CreditLimit);
                }
                // For the account side, every rule except Customer returns the account limit;
                // under the Customer rule the result stays null.
                if (creditLimitCheck != AccountCreditLimitCheck.Customer)
                    return new decimal?(account.CreditLimit);
            }
            return result;
        }

        public decimal? AccountAvailableCredit
        {
            get
            {
                decimal? creditLimit = GetCreditLimit(false);
                if (!creditLimit.HasValue)
                    return null;
                // In Register and Undo the entry's own balance is not yet posted, so it is
                // subtracted: available 500 and balance 120 give 380. Other modes report the
                // stored figure.
                if (journalMode == borAccountJournalMode.Register || journalMode == borAccountJournalMode.Undo)
                    return new decimal?(account.AvailableCredit - REC.BalanceACY);
                return new decimal?(account.AvailableCredit);
            }
        }

        /// <summary>
        /// Customer counterpart of AccountAvailableCredit; null when no customer limit applies
        /// under the current rule.
        /// </summary>
        public decimal? CustomerAvailableCredit
        {
            get
            {
                decimal? creditLimit = GetCreditLimit(true);
                if (!creditLimit.HasValue)
                    return new decimal?();
                if (journalMode == borAccountJournalMode.Register || journalMode == borAccountJournalMode.Undo)
                    return new decimal?(customer.CustomerAvailableCredit - REC.BalanceACY);
                return new decimal?(customer.CustomerAvailableCredit);
            }
        }

        public IAccountLinkContact RmsContact
        {
            get { return rmsContact; }
        }

        public String RmsContactCode
        {
            get { return (rmsContact != null) ? rmsContact.Number : String.Empty; }
        }

        public String RmsContactName
        {
            get { return (rmsContact != null) ? rmsContact.DisplayName : null; }
        }

        public String RmsContactCompany
        {
            get { return (rmsContact != null) ? rmsContact.Company : null; }
        }

        public String RmsContactFullName
        {
            get { return (rmsContact != null) ? rmsContact.FullName : null; }
        }

        public String RmsContactAddress1
        {
            get { return (rmsContact != null) ? rmsContact.Address.Address1 : null; }
        }

        public String RmsContactAddress2
        {
            get { return (rmsContact != null) ? rmsContact.Address.Address2 : null; }
        }

        public String RmsContactCity
        {
            get { return (rmsContact != null) ? rmsContact.Address.City : null; }
        }

        public String RmsContactState
        {
            get { return (rmsContact != null) ? rmsContact.Address.State : null; }
        }

        public String RmsContactZip
        {
            get { return (rmsContact != null) ? rmsContact.Address.Zip : null; }
        }

        public String RmsContactCountry
        {
            get { return (rmsContact != null) ? rmsContact.Address.Country : null; }
        }

        public String RmsContactPhone
        {
            get { return (rmsContact != null) ? rmsContact.Address.Phone : null; }
        }

        public String RmsContactMobile
        {
            get { return (rmsContact != null) ? rmsContact.Address.Mobile : null; }
        }

        public String RmsContactFax
        {
            get { return (rmsContact != null) ? rmsContact.Address.Fax : null; }
        }

        public String RmsContactEMail
        {
            get { return (rmsContact != null) ? rmsContact.Address.EMail : null; }
        }

        public String RmsContactHomePage
        {
            get { return (rmsContact != null) ? rmsContact.Address.HomePage : null; }
        }

        public AccountLinkType RmsContactType
        {
            get { return (rmsContact != null) ? rmsContact.LinkType : AccountLinkType.None; }
        }

        public AccountCreateOrigin RmsContactOrigin
        {
            get
            {
                // Classifies the linked contact: optical patient or doctor links give Optical, any
                // other link RMS, and no contact or a None link Unknown.
                if (rmsContact != null && rmsContact.LinkType != AccountLinkType.None)
                {
                    bool optical = rmsContact.LinkType == AccountLinkType.OpticalPatient || rmsContact.LinkType == AccountLinkType.OpticalDoctor;
                    return optical ? AccountCreateOrigin.Optical : AccountCreateOrigin.RMS;
                }
                return AccountCreateOrigin.Unknown;
            }
        }

        public int StoreID
        {
            get { return REC.StoreID; }
        }

        public DateTime PostingDate
        {
            get { return REC.PostingDate; }
            set
            {
                // Only the lower bound is enforced here; a date before the account's closing date
                // is reported by ErrorPostingDate and rejected by ValidateRecord.
                if (value < minimumDate)
                    throw new ValidationException(ResAppText.ValueInvalid(rhAccountJournal.Field.PostingDate));
                REC.PostingDate = value;
                // Only Register entries derive their due date from the posting date; entries built
                // from ledger lines keep the copied due date.
                if (journalMode == borAccountJournalMode.Register)
                    UpdateDueDate();
                RegisterChange("PostingDate");
            }
        }

        public DateTime DueDate
        {
            get { return REC.DueDate; }
            set
            {
                REC.DueDate = value;
                RegisterChange("DueDate");
            }
        }

        public AccountLedgerType LedgerType
        {
            get { return REC.LedgerType; }
            set
            {
                REC.LedgerType = value;
                // Changing the ledger type resets the amount through the Amount setter, which also
                // resets payments and recalculates the batch, because the sign convention depends
                // on the type.
                Amount = 0m;
                UpdateDueDate();
                RegisterChange("LedgerType");
            }
        }

        public String Reference
        {
            get { return REC.Reference; }
            set
            {
                REC.Reference = value;
                RegisterChange("Reference");
            }
        }

        public String Description
        {
            get { return REC.Description; }
            set
            {
                REC.Description = value;
                RegisterChange("Description");
            }
        }

        public int PayMethodID
        {
            get { return REC.PayMethodID; }
        }

        public int CurrencyID
        {
            get { return REC.CurrencyID; }
        }

        public double CurrencyFactor
        {
            get { return REC.CurrencyFactor; }
        }

        public int ReasonID
        {
            get { return REC.ReasonID; }
            set
            {
                lorReasonCode reasonCode = null;
                if (value != 0)
                {
                    reasonCode = ParentJournal.CH.Dictionary.ReasonCodes[value];
                    // General reasons must be valid and of Adjustment or Application type; zero
                    // clears the reason.
                    if (reasonCode == null || !reasonCode.IsValid || !(reasonCode.Type == ReasonCodeTypeEnum.Adjustment || reasonCode.Type == ReasonCodeTypeEnum.Application))
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysRecord.Field.ID, value));
                }
                SetReason(reasonCode);
            }
        }

        public String ReasonCode
        {
            get { return (REC.ReasonID != 0) ? ReasonRecord.Code : String.Empty; }
            set
            {
                lorReasonCode reasonCode = null;
                if (!String.IsNullOrEmpty(value))
                {
                    reasonCode = ParentJournal.CH.Dictionary.ReasonCodes[value];
                    if (reasonCode == null || !reasonCode.IsValid || !(reasonCode.Type == ReasonCodeTypeEnum.Adjustment || reasonCode.Type == ReasonCodeTypeEnum.Application))
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysLookup.Field.Code, value));
                }
                SetReason(reasonCode);
            }
        }

        public String ReasonName
        {
            get { return (REC.ReasonID != 0) ? ReasonRecord.Name : null; }
        }

        private lorReasonCode ReasonRecord
        {
            get
            {
                // Loads the reason from the dictionary on first use and caches it; RecordBuild
                // clears the cache when REC.ReasonID changes.
                return this.reason ?? (this.reason = this.parentJournal.CH.Dictionary.ReasonCodes[REC.ReasonID]);
            }
        }

        /// <summary>
        /// Updates cache and record together, then raises change notices for the derived code and
        /// name properties.
        /// </summary>
        private void SetReason(lorReasonCode reasonCode)
        {
            reason = reasonCode;
            REC.ReasonID = (reasonCode == null) ? 0 : reasonCode.ID;
            NotifyChanges("ReasonCode", "ReasonName");
            RegisterChange("ReasonID");
        }

        public int HoldReasonID
        {
            get { return REC.HoldReasonID; }
            set
            {
                lorReasonCode reasonCode = null;
                if (value != 0)
                {
                    reasonCode = ParentJournal.CH.Dictionary.ReasonCodes[value];
                    // Hold reasons must be valid and of Hold or Application type.
                    if (reasonCode == null || !reasonCode.IsValid || (reasonCode.Type != ReasonCodeTypeEnum.Hold && reasonCode.Type != ReasonCodeTypeEnum.Application))
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysRecord.Field.ID, value));
                }
                SetHoldReason(reasonCode);
            }
        }

        public String HoldReasonCode
        {
            get { return (REC.HoldReasonID != 0) ? HoldReasonRecord.Code : String.Empty; }
            set
            {
                lorReasonCode reasonCode = null;
                if (!String.IsNullOrEmpty(value))
                {
                    reasonCode = ParentJournal.CH.Dictionary.ReasonCodes[value];
                    if (reasonCode == null || !reasonCode.IsValid || (reasonCode.Type != ReasonCodeTypeEnum.Hold && reasonCode.Type != ReasonCodeTypeEnum.Application))
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysLookup.Field.Code, value));
                }
                SetHoldReason(reasonCode);
            }
        }

        public String HoldReasonName
        {
            get { return (REC.HoldReasonID != 0) ? HoldReasonRecord.Name : null; }
        }

        private lorReasonCode HoldReasonRecord
        {
            get
            {
                return this.holdReason ?? (this.holdReason = this.parentJournal.CH.Dictionary.ReasonCodes[REC.HoldReasonID]);
            }
        }

        private void SetHoldReason(lorReasonCode reasonCode)
        {
            holdReason = reasonCode;
            REC.HoldReasonID = (reasonCode == null) ? 0 : reasonCode.ID;
            NotifyChanges("HoldReasonCode", "HoldReasonName");
            RegisterChange("HoldReasonID");
        }

        public int UndoReasonID
        {
            get { return REC.UndoReasonID; }
            set
            {
                lorReasonCode reasonCode = null;
                if (value != 0)
                {
                    reasonCode = ParentJournal.CH.Dictionary.ReasonCodes[value];
                    // Only validity is checked here; the type is checked per mode in
                    // SetUndoReason.
                    if (reasonCode == null || !reasonCode.IsValid)
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysRecord.Field.ID, value));
                }
                SetUndoReason(reasonCode);
            }
        }

        public String UndoReasonCode
        {
            get { return (REC.UndoReasonID != 0) ? UndoReasonRecord.Code : String.Empty; }
            set
            {
                lorReasonCode reasonCode = null;
                if (!String.IsNullOrEmpty(value))
                {
                    reasonCode = ParentJournal.CH.Dictionary.ReasonCodes[value];
                    if (reasonCode == null || !reasonCode.IsValid)
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysLookup.Field.Code, value));
                }
                SetUndoReason(reasonCode);
            }
        }

        public String UndoReasonName
        {
            get { return (REC.UndoReasonID != 0) ? UndoReasonRecord.Name : null; }
        }

        private lorReasonCode UndoReasonRecord
        {
            get
            {
                return this.undoReason ?? (this.undoReason = this.parentJournal.CH.Dictionary.ReasonCodes[REC.UndoReasonID]);
            }
        }

        /// <summary>
        /// Undo mode accepts Undo or Application reasons, Unapply mode accepts Unapply or
        /// Application reasons, and all other modes reject any non-null undo reason; null is always
        /// allowed.
        /// </summary>
        private void SetUndoReason(lorReasonCode reasonCode)
        {
            switch (journalMode)
            {
                case borAccountJournalMode.Undo:
                    if (reasonCode != null && reasonCode.Type != ReasonCodeTypeEnum.Undo && reasonCode.Type != ReasonCodeTypeEnum.Application)
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysLookup.Field.Code, reasonCode.Code));
                    break;
                case borAccountJournalMode.Unapply:
                    if (reasonCode != null && reasonCode.Type != ReasonCodeTypeEnum.Unapply && reasonCode.Type != ReasonCodeTypeEnum.Application)
                        throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysLookup.Field.Code, reasonCode.Code));
                    break;
                default:
                    if (reasonCode != null)
                        throw new ValidationException(ResAppText.ValueNotRequired("UndoReasonID"));
                    break;
            }
            undoReason = reasonCode;
            REC.UndoReasonID = (reasonCode == null) ? 0 : reasonCode.ID;
            NotifyChanges("UndoReasonCode", "UndoReasonName");
            RegisterChange("UndoReasonID");
        }

        public bool Positive
        {
            // True for a strictly positive amount; zero counts as not positive.
            get { return REC.Amount > 0m; }
        }

        public double AmountPCT
        {
            get
            {
                // Share of the batch amount as a percentage: amount 25 in a batch of 200 gives
                // 12.5; direct entries report 0.
                if (indirect)
                    return (double)(Amount * 100 / batch.Amount);
                return 0;
            }
            set
            {
                if (!indirect)
                    return;
                // Converts a percentage back into an amount through the Amount setter, so rounding
                // and the remaining-amount limit apply: 12.5 percent of 200 becomes 25.
                Amount = batch.Amount * (decimal)value / 100;
            }
        }

        public decimal Amount
        {
            get { return REC.Amount; }
            set
            {
                // Rounds to the configured number of decimals before any other step.
                decimal rounded = Math.Round(value, ParentJournal.CH.CoreSettings.General.Rounding.Amount);
                if (indirect)
                {
                    // For indirect entries, limits the amount to what the other indirect entries
                    // leave of the batch amount; an entry that already has an indirect ID first
                    // removes its own current balance from that total.
                    decimal otherIndirect = batch.AmountIndirect;
                    if (indirectID > 0)
                        otherIndirect = otherIndirect - REC.Balance;
                    // The product is negative when the request overshoots the remainder in the
                    // batch's sign: batch 100, others 70, request 50 gives (100-70-50)*100 < 0, so
                    // the amount becomes 30; batch -100, others -70, request -50 likewise becomes
                    // -30.
                    if ((batch.Amount - otherIndirect - rounded) * batch.Amount < 0m)
                        rounded = batch.Amount - otherIndirect;
                }
                // A new amount invalidates the cached credit check; all three amount and balance
                // columns are set to the same value, so the balance starts fully open.
                this.creditValidated = false;
                REC.Amount = rounded;
                REC.AmountLCY = REC.Amount;
                REC.AmountACY = REC.Amount;
                REC.Balance = REC.Amount;
                REC.BalanceLCY = REC.Balance;
                REC.BalanceACY = REC.Balance;
                // Any payment already entered is reset, since it was sized for the previous
                // amount.
                if (JournalPayment.AmountToPay != 0m)
                    JournalPayment.Reset();
                // Batch totals are recalculated only for entries that have an indirect ID.
                if (batch != null && indirectID > 0)
                    batch.Calc();
                NotifyChanges("AmountLCY", "AmountACY");
                NotifyChanges("Balance", "BalanceLCY", "BalanceACY");
                RegisterChange("Amount");
            }
        }

        /// <summary>
        /// Quiet amount change: rounds and updates only the three amount columns, leaving balances,
        /// payments, batch totals and validation flags untouched and raising no notifications.
        /// </summary>
        public void AdjustAmount(decimal value)
        {
            if (REC.Amount == value)
                return;
            REC.Amount = Math.Round(value, ParentJournal.CH.CoreSettings.General.Rounding.Amount);
            REC.AmountLCY = REC.Amount;
            REC.AmountACY = REC.Amount;
        }

        public decimal AmountLCY
        {
            get { return REC.AmountLCY; }
        }

        public decimal AmountACY
        {
            get { return REC.AmountACY; }
        }

        public decimal AmountABS
        {
            get { return Math.Abs(REC.Amount); }
            set
            {
                // Standard and Service ledger types store the amount as negative, other types as
                // positive: setting 50 gives -50 for Standard and 50 for Adjustment.
                if (REC.LedgerType == AccountLedgerType.Standard || REC.LedgerType == AccountLedgerType.Service)
                    Amount = -Math.Abs(value);
                else
                    Amount = Math.Abs(value);
            }
        }

        public decimal Balance
        {
            get { return REC.Balance; }
            set
            {
                decimal rounded = Math.Round(value, ParentJournal.CH.CoreSettings.General.Rounding.Amount);
                // A balance must share the amount's sign unless the amount is zero: amount 100
                // with balance -20 is rejected.
                if (REC.Amount != 0m && REC.Amount * rounded < 0m)
                    throw new ValidationException(ResAppText.ValueMustSameSign(rhAccountLedger.Field.Balance, rhAccountLedger.Field.Amount));
                // Indirect entries must carry their full amount as balance, so any different value
                // is rejected.
                if (indirect && rounded != REC.Amount)
                    throw new ValidationException(ResAppText.ValueMustEqual(rhAccountJournal.Field.Balance, rhAccountJournal.Field.Amount));
                creditValidated = false;
                REC.Balance = rounded;
                REC.BalanceLCY = REC.Balance;
                REC.BalanceACY = REC.Balance;
                if (JournalPayment.AmountToPay != 0m)
                    JournalPayment.Reset();
                if (batch != null && indirectID > 0)
                    batch.Calc();
                NotifyChanges("BalanceLCY", "BalanceACY");
                RegisterChange("Balance");
            }
        }

        public decimal BalanceLCY
        {
            get { return REC.BalanceLCY; }
        }

        public decimal BalanceACY
        {
            get { return REC.BalanceACY; }
        }

        public decimal BalanceABS
        {
            get { return Math.Abs(REC.Balance); }
        }

        public decimal AmountToApply
        {
            // Part of the open balance not covered by payments: balance 100 with 30 to pay leaves
            // 70 to apply.
            get { return REC.BalanceACY - JournalPayment.AmountToPayACY; }
        }

        public AccountLinkType LinkType
        {
            get { return REC.LinkType; }
            set
            {
                REC.LinkType = value;
                // A new link type invalidates the old link ID, so it is cleared.
                REC.LinkID = 0;
                RegisterChange("LinkType");
            }
        }

        public int LinkID
        {
            get { return REC.LinkID; }
            set
            {
                // A non-zero link ID needs a link type first, so set LinkType before LinkID.
                if (REC.LinkType == AccountLinkType.None && value != 0)
                    throw new ValidationException(ResAppText.ValueInvalid(rhAccountJournal.TableName, rhAccountJournal.Field.LinkID, value));
                REC.LinkID = value;
                RegisterChange("LinkID");
            }
        }

        public String Comment
        {
            get { return REC.Comment; }
            set
            {
                REC.Comment = value;
                RegisterChange("Comment");
            }
        }

        public AccountApplicationMethod ApplicationMethod
        {
            get { return REC.ApplicationMethod; }
            set
            {
                REC.ApplicationMethod = value;
                RegisterChange("ApplicationMethod");
            }
        }

        private void UpdateDueDate()
        {
            // Passes the cached account so CalcDueDate can skip a lookup; the result replaces
            // REC.DueDate directly.
            REC.DueDate = CalcDueDate(REC.AccountID, account);
            NotifyChanges("DueDate");
        }

        /// <summary>
        /// Binds the entry to a batch; batch and indirect are assigned before Amount and Balance
        /// because both setters read them.
        /// </summary>
        internal borAccountJournal AttachBatch(boAccountJournalBatch journalBatch, bool isIndirect)
        {
            if (journalBatch == null)
                throw new ArgumentNullException("batch");
            REC.LedgerType = journalBatch.LedgerType;
            // The batch's posting date is taken only when it is not before this entry's lower
            // bound; otherwise the current date stays.
            if (journalBatch.PostingDate >= minimumDate)
                REC.PostingDate = journalBatch.PostingDate;
            batch = journalBatch;
            indirect = isIndirect;
            // Direct entries take the batch transaction's resolved customer, billing account,
            // contact and link; indirect entries keep their own.
            if (!isIndirect && journalBatch.TRAN.CustomerResolved)
            {
                customer = journalBatch.TRAN.ArCustomer;
                account = journalBatch.TRAN.ArAccount;
                rmsContact = journalBatch.TRAN.RmsContact;
                REC.CustomerID = customer.ID;
                REC.AccountID = account.ID;
                REC.ApplicationMethod = account.ApplicationMethod;
                REC.LinkType = journalBatch.TRAN.LinkType;
                REC.LinkID = journalBatch.TRAN.LinkID;
            }
            // Goes through the Amount setter, so for indirect entries the clamp to the batch
            // remainder applies.
            Amount = journalBatch.TRAN.Amount;
            // Seeds the balance with the transaction balance less the batch's indirect amounts;
            // for an indirect entry the Balance setter throws unless this equals the amount just
            // set.
            Balance = journalBatch.TRAN.Balance - journalBatch.AmountIndirect;
            UpdateDueDate();
            return this;
        }

        /// <summary>
        /// Only Adjustment entries with an account use payment terms; all other cases, and accounts
        /// without usable terms, return the posting date.
        /// </summary>
        internal DateTime CalcDueDate(int accountID, borAccount dueAccount)
        {
            DateTime dueDate = REC.PostingDate;
            if (REC.LedgerType == AccountLedgerType.Adjustment && accountID != 0)
            {
                if (dueAccount == null)
                    dueAccount = parentJournal.Account.Get(accountID, borAccountViewMode.Full);
                if (dueAccount != null && dueAccount.PayTermsID != 0)
                {
                    lorPaymentTerms terms = ParentJournal.CH.Dictionary.PaymentTerms[dueAccount.PayTermsID];
                    if (terms != null)
                    {
                        switch (terms.DateDueType)
                        {
                            case PaymentTermsDateDue.Invoice:
                                // Invoice terms count the posting day as day one: a grace period
                                // of 30 gives posting date plus 29 days, and 0 or less gives the
                                // posting date.
                                return REC.PostingDate.Date.AddDays((terms.GracePeriod > 0) ? (terms.GracePeriod - 1) : 0);
                            case PaymentTermsDateDue.Statement:
                            {
                                // Statement terms count from the next statement closing date
                                // computed from the posting date, with the same grace-period rule.
                                DateTime closingDate = ParentJournal.CH.Settings.AccountBilling.CalcClosingDate(REC.PostingDate, true);
                                return closingDate.AddDays((terms.GracePeriod > 0) ? (terms.GracePeriod - 1) : 0);
                            }
                        }
                    }
                }
            }
            return dueDate;
        }

        public DateTime MinimumPostingDate
        {
            // Earliest date the entry may post on: the later of the account's closing date and
            // minimumDate.
            get { return AccountClosingDate.HasValue && AccountClosingDate.Value > minimumDate ? AccountClosingDate.Value : minimumDate; }
        }

        public int PaymentProfile
        {
            get { return payment.PaymentProfile; }
            set
            {
                payment.PaymentProfile = value;
                NotifyPaymentProfile();
            }
        }

        public PaymentProfileType PaymentProfileType
        {
            // Typed view of PaymentProfile; both directions cast through the int stored in the
            // payment collection.
            get { return (PaymentProfileType)PaymentProfile; }
            set { PaymentProfile = (int)value; }
        }

        internal void NotifyPaymentProfile()
        {
            NotifyChange("PaymentProfile");
        }

        /// <summary>
        /// Every registered change drops the stored error message and forces ValidateRecord to run
        /// again on the next validation.
        /// </summary>
        protected override void RegisterChange(int bit, string field)
        {
            errorInfo = null;
            recordValidated = false;
            base.RegisterChange(bit, field);
        }

        /// <summary>
        /// True when the posting date lies before the billing account's closing date, the same
        /// condition ValidateRecord rejects.
        /// </summary>
        public bool ErrorPostingDate
        {
            get { return AccountClosingDate.HasValue && PostingDate < AccountClosingDate.Value; }
        }

        public bool ErrorAccountStatus
        {
            get
            {
                // Status is only checked in Register and Undo; a missing account counts as an
                // error, and ValidateJournal is asked without raising.
                if (journalMode == borAccountJournalMode.Register || journalMode == borAccountJournalMode.Undo)
                {
                    if (account == null)
                        return true;
                    return !account.ValidateJournal(LedgerType, journalMode == borAccountJournalMode.Undo, false);
                }
                return false;
            }
        }

        public bool ErrorCustomerStatus
        {
            get
            {
                // Applies only to a separate customer, with the same mode rule and a missing
                // customer counting as an error.
                if (CustomerID != AccountID && (journalMode == borAccountJournalMode.Register || journalMode == borAccountJournalMode.Undo))
                {
                    if (customer == null)
                        return true;
                    return !customer.ValidateJournal(LedgerType, journalMode == borAccountJournalMode.Undo, false);
                }
                return false;
            }
        }

        public bool ErrorAccountAvailableCredit
        {
            get
            {
                // Flags negative available credit for the account in Register and Undo; a null
                // result, meaning no limit applies, is not an error.
                if (journalMode == borAccountJournalMode.Register || journalMode == borAccountJournalMode.Undo)
                {
                    decimal? availableCredit = AccountAvailableCredit;
                    if (availableCredit.HasValue && availableCredit.Value < 0m)
                        return true;
                }
                return false;
            }
        }

        public bool ErrorCustomerAvailableCredit
        {
            get
            {
                // Customer counterpart, checked only when the customer is a separate account.
                borAccount separateCustomer = (CustomerID != AccountID) ? customer : null;
                if (separateCustomer != null && (journalMode == borAccountJournalMode.Register || journalMode == borAccountJournalMode.Undo))
                {
                    decimal? availableCredit = CustomerAvailableCredit;
                    if (availableCredit.HasValue && availableCredit.Value < 0m)
                        return true;
                }
                return false;
            }
        }

        protected override String GetDataErrorInfo()
        {
            return errorInfo;
        }

        private void ValidateRecord()
        {
            // Register and Undo require a customer and, for a separate customer, a billing
            // account, both passing ValidateJournal with raising enabled; Undo also needs an undo
            // reason. In other modes a hold reason is rejected.
            if (journalMode == borAccountJournalMode.Register || journalMode == borAccountJournalMode.Undo)
            {
                if (CustomerID == 0 || customer == null)
                    throw new ValidationException(ResAppText.ValueRequired(rhAccountJournal.TableName, rhAccountLedger.Field.CustomerID));
                customer.ValidateJournal(LedgerType, journalMode == borAccountJournalMode.Undo, true);
                if (CustomerID != AccountID)
                {
                    if (AccountID == 0 || account == null)
                        throw new ValidationException(ResAppText.ValueRequired(rhAccountJournal.TableName, rhAccountLedger.Field.AccountID));
                    account.ValidateJournal(LedgerType, journalMode == borAccountJournalMode.Undo, true);
                }
                if (journalMode == borAccountJournalMode.Undo && REC.UndoReasonID == 0)
                    throw new ValidationException(ResAppText.ValueRequired(rhAccountJournal.Field.UndoReasonID));
            }
            else if (REC.HoldReasonID != 0)
                throw new ValidationException(ResArText.Text("VAL_LEDGERE_HOLD"));
            // In every mode, a posting date before the billing account's closing date is rejected.
            DateTime? accountClosingDate = AccountClosingDate;
            if (accountClosingDate.HasValue)
            {
                if (PostingDate < accountClosingDate.Value)
                    throw new ValidationException(ResAppText.ValueNotBefore(rhAccountJournal.Field.PostingDate, rhAccount.Field.ClosingDate));
            }
        }

        private void ValidateCredit()
        {
            // Credit is only checked in Register and Undo.
            if (journalMode != borAccountJournalMode.Register && journalMode != borAccountJournalMode.Undo)
                return;
            // Proceeds only when the balance is positive and AccessOK denies the access code;
            // otherwise no limit check runs.
            if (!(REC.BalanceACY > 0m && !ParentJournal.CH.AccessOK("20.20")))
                return;
            AccountCreditLimitCheck creditLimitCheck = AccountCreditLimitCheck.Account;
            if (CustomerID != AccountID)
                creditLimitCheck = customer.CreditLimitCheck;
            // Under any rule other than Account, the customer side is checked first.
            if (creditLimitCheck != AccountCreditLimitCheck.Account)
            {
                decimal customerTotal = REC.BalanceACY;
                // Adds the balances the batch holds for the same customer, given this entry's
                // indirect ID, so the whole batch is measured against the limit.
                if (batch != null)
                    customerTotal = customerTotal + batch.SumCustomerBalance(REC.CustomerID, indirectID);
                // Refreshes the customer before reading its available credit so the comparison
                // uses current figures.
                customer.Resync();
                if (customerTotal > customer.CustomerAvailableCredit)
                    ParentJournal.Context.Access.Deny(arArTransaction.Get("20.20"));
            }
            // Under the Customer rule the account side is skipped.
            if (creditLimitCheck == AccountCreditLimitCheck.Customer)
                return;
            // Account check mirrors the customer check: batch balances for the same billing
            // account are added, the account is refreshed, and an overshoot leads to the Deny
            // call.
            decimal accountTotal = REC.BalanceACY;
            if (batch != null)
                accountTotal = accountTotal + batch.SumAccountBalance(REC.AccountID, indirectID);
            account.Resync();
            if (accountTotal > account.AvailableCredit)
                ParentJournal.Context.Access.Deny(arArTransaction.Get("20.20"));
        }

        /// <summary>
        /// Runs record and credit validation once each; the flags let repeated calls skip work
        /// until a change clears them.
        /// </summary>
        public void ValidateJournal()
        {
            if (!recordValidated)
            {
                ValidateRecord();
                recordValidated = true;
            }
            if (creditValidated)
                return;
            ValidateCredit();
            creditValidated = true;
        }

        /// <summary>
        /// Payment entries are validated on every call; the credit check only when not yet passed.
        /// </summary>
        public void ValidatePayment()
        {
            this.payment.ValidateEntries();
            if (!creditValidated)
            {
                ValidateCredit();
                creditValidated = true;
            }
        }

        /// <summary>
        /// Refreshes the application total, then runs the credit check if not yet passed.
        /// </summary>
        public void ValidateApplication()
        {
            this.application.UpdateTotal();
            if (!creditValidated)
            {
                ValidateCredit();
                creditValidated = true;
            }
        }

        /// <summary>
        /// Full validation in a fixed order: record, payment entries, application total, credit.
        /// Any exception's message is kept for GetDataErrorInfo and the exception is rethrown.
        /// </summary>
        public void Validate()
        {
            this.errorInfo = null;
            try
            {
                if (!recordValidated)
                {
                    ValidateRecord();
                    recordValidated = true;
                }
                this.payment.ValidateEntries();
                this.application.UpdateTotal();
                if (!creditValidated)
                {
                    ValidateCredit();
                    creditValidated = true;
                }
            }
            catch (Exception ex)
            {
                this.errorInfo = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Validates first so only a passing entry reaches the parent; returns the batch-local ID
        /// for indirect entries and the record ID otherwise.
        /// </summary>
        public int Post()
        {
            Validate();
            parentJournal.Post(this);
            return ID;
        }

        /// <summary>
        /// Only indirect entries are removed, through their batch; calls on direct entries return
        /// without effect.
        /// </summary>
        public void Delete()
        {
            if (!indirect)
                return;
            batch.Delete(this);
        }
    }
}
