/*
 * A read-only view of one account record. A parent boAccount builds it from a doaAccount, and it
 * loads that record through RecordInit. Most properties read straight from REC; Role, FullName,
 * the available-credit figures and the Address shortcuts are derived from it. ValidateJournal and
 * ValidateDate check a posting against the account's status and closing date. Resync hands this
 * object back to its parent for refresh, and the static Get overloads fetch a boAccount for the
 * context and let it find the account.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.BO;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    [Serializable]
    public class borAccount : borBaseRO<dorAccount>, borAccountBase, ILookupable, IRecord, IContact
    {
        private borAccountViewMode _mode;
        /// <summary>
        /// Kept so Resync can pass the refresh to the owning boAccount.
        /// </summary>
        private boAccount          _parent;

        internal borAccount(boAccount parent, doaAccount doa, borAccountViewMode mode)
        {
            // Both checks run before any field is assigned, so a rejected construction stores
            // nothing. The null-conditional also catches a null doa, which is reported under the
            // name "record".
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (doa?.REC == null)
                throw new ArgumentNullException("record");

            _parent = parent;
            _mode = mode;

            // Load is internal and takes a doaAccount, so an existing instance can be reloaded
            // without a new constructor call; the constructor has already made sure REC is
            // present.
            Load(doa);
        }

        internal void Load(doaAccount doa)
        {
            RecordInit(doa.REC);
        }

        internal borAccountViewMode Mode => _mode;

        public          string         LookupCode => REC.Number;
        public          string         LookupName => REC.Name;
        public override int            ID => REC.ID;
        public          DateTime       LastUpdated => REC.LastUpdated;

        public string               Number            => REC.Number;
        public string               Name              => REC.Name;
        public string               ExtCode           => REC.ExtCode;
        public IContactName         DetailName        => REC.DetailName;
        /// <summary>
        /// The name is rendered from DetailName in first-then-last order, so FullName carries no
        /// value of its own.
        /// </summary>
        public string               FullName          => DetailName.GetText(ContactNameFormat.FirstLast);
        public string               JobTitle          => REC.JobTitle;
        public string               Company           => REC.Company;
        public AccountType          Type              => REC.Type;
        public AccountStatus        Status            => REC.Status;
        /// <summary>
        /// A BillingAccount of 0 means there is no billing parent, so the role is Individual. Any
        /// other value, such as 42, makes this a Child billed through account 42.
        /// </summary>
        public AccountRole          Role              => ((REC.BillingAccount == 0) ? AccountRole.Individual : AccountRole.Child);
        public int                  BillingAccount    => REC.BillingAccount;
        public string               BillingAccountCode => REC.BillingAccountCode;
        public string               BillingAccountName => REC.BillingAccountName;
        public int                  GroupID           => REC.GroupID;
        public int                  ManagerID         => REC.ManagerID;
        public int                  PayTermsID        => REC.PayTermsID;
        public int                  FinChargeID       => REC.FinChargeID;
        public int                  CurrencyID        => REC.CurrencyID;
        public decimal              CreditLimit       => REC.CreditLimit;
        public AccountCreditLimitCheck  CreditLimitCheck  => REC.CreditLimitCheck;
        public AccountApplicationMethod ApplicationMethod => REC.ApplicationMethod;
        public int                      StatementType     => REC.StatementType;
        public StatementDeliveryMethod  StatementDelivery => REC.StatementDelivery;
        public string                   StatementAddress  => REC.StatementAddress;
        public decimal?                 Balance           => REC.Balance;

        public decimal? BalanceDue => REC.BalanceDue;

        public decimal? CustomerBalance => REC.CustomerBalance;

        /// <summary>
        /// A null Balance counts as zero. With a CreditLimit of 1000, a Balance of 250 gives 750
        /// and a null Balance gives 1000. A balance above the limit gives a negative result.
        /// </summary>
        public decimal AvailableCredit => ((REC.Balance != null)
                                           ? (CreditLimit - REC.Balance.Value)
                                           : CreditLimit);

        /// <summary>
        /// Same calculation as AvailableCredit, but based on CustomerBalance, so the two can differ
        /// for the same limit.
        /// </summary>
        public decimal CustomerAvailableCredit => ((REC.CustomerBalance != null)
                                                   ? (CreditLimit - REC.CustomerBalance.Value)
                                                   : CreditLimit);

        public DateTime? ClosingDate      => REC.ClosingDate;
        public decimal   ClosingBalance   => REC.ClosingBalance;
        public int       LastStatement    => REC.LastStatement;
        public DateTime  DateOpened       => REC.DateOpened;
        public DateTime? LastActivity     => REC.LastActivity;
        public string    Notes            => REC.Notes;

        /// <summary>
        /// Each shortcut reads through Address on every access rather than caching it.
        /// </summary>
        public string AddressLine1    => Address.Address1;
        public string AddressLine2    => Address.Address2;
        public string AddressCity     => Address.City;
        public string AddressState    => Address.State;
        public string AddressZip      => Address.Zip;
        public string AddressCountry  => Address.Country;
        public string AddressPhone    => Address.Phone;
        public string AddressMobile   => Address.Mobile;
        public string AddressFax      => Address.Fax;
        public string AddressEMail    => Address.EMail;
        public string AddressHomePage => Address.HomePage;

        public IContactAddress Address => REC.Address;

        public string CustomText1  => REC.CustomText1;
        public string CustomText2  => REC.CustomText2;
        public string CustomText3  => REC.CustomText3;
        public string CustomText4  => REC.CustomText4;
        public string CustomText5  => REC.CustomText5;
        public double CustomNumber1      => REC.CustomNumber1;
        public double CustomNumber2      => REC.CustomNumber2;
        public double CustomNumber3      => REC.CustomNumber3;
        public double CustomNumber4      => REC.CustomNumber4;
        public double CustomNumber5      => REC.CustomNumber5;
        public DateTime? CustomDate1   => REC.CustomDate1;
        public DateTime? CustomDate2   => REC.CustomDate2;
        public DateTime? CustomDate3   => REC.CustomDate3;
        public DateTime? CustomDate4   => REC.CustomDate4;
        public DateTime? CustomDate5   => REC.CustomDate5;

        /// <summary>
        /// Invoices and credit memos that are not being undone need Normal status. Every other
        /// ledger type, and any undo, is blocked only by Closed or Hold. For example, undoing an
        /// invoice on a Hold account is still denied, while a new invoice on any non-Normal status
        /// is denied.
        /// </summary>
        public bool ValidateJournal(AccountLedgerType ledgerType, bool undo, bool error)
        {
            bool needsNormal = ((ledgerType == AccountLedgerType.Invoice) || (ledgerType == AccountLedgerType.CreditMemo)) && !undo;
            bool denied = needsNormal ? (Status != AccountStatus.Normal) : ((Status == AccountStatus.Closed) || (Status == AccountStatus.Hold));

            // A denial throws when error is set; otherwise it is reported by returning false.
            if (denied && error)
                throw new ValidationException(ResAppText.ValueMustNot(rhAccount.Field.Status, Status, rhAccount.TableName, rhAccount.Field.Number, Number));

            return !denied;
        }

        /// <summary>
        /// When there is no closing date the value comes back unchanged.
        /// </summary>
        public DateTime ValidateDate(DateTime value)
        {
            if (ClosingDate.HasValue)
            {
                // A posting date earlier than the closing date is always rejected.
                if (value < ClosingDate.Value)
                    throw new ValidationException(ResAppText.ValueNotBefore(rhAccountJournal.Field.PostingDate, rhAccount.Field.ClosingDate));
                // A date exactly equal to the closing date is moved forward 12 hours. For example,
                // a closing date at midnight on day D becomes noon on day D, which places the
                // posting after the closing moment.
                if (value == ClosingDate.Value)
                    return value.AddHours(12);
            }

            return value;
        }

        public bool Resync()
        {
            // Returns whatever the parent's Refresh reports for this instance.
            return _parent.Refresh(this);
        }

        public IAccountRecord GetRecord()
        {
            return REC.GetRecord();
        }

        public static borAccount Get(IBusinessContext ctx, int ID, borAccountViewMode mode)
        {
            // The object factory supplies the boAccount for this context, and the lookup by ID and
            // view mode is left to it.
            return ((boAccount)ObjectFactory.GetObject(typeof(boAccount), ctx)).Get(ID, mode);
        }

        public static borAccount Get(IBusinessContext ctx, string key, bool exact, borAccountViewMode mode)
        {
            // The key and the exact flag are passed to boAccount unchanged, so matching rules are
            // decided there.
            return ((boAccount)ObjectFactory.GetObject(typeof(boAccount), ctx)).Get(key, exact, mode);
        }
    }
}
