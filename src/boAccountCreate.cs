/*
 * Links a contact, either a store customer or a record-based contact, to an account, and shows the
 * details of both sides. An Init overload sets contactLink, then the private Init looks up any
 * account already linked under that contact's link type and ID, and AcceptChanges follows.
 * InitAccount builds a new account edit prefilled from the contact, and EditAccount loads an
 * existing one. Link posts a link record and keeps the resulting account view in linkedAccount.
 * The Contact* properties read contactLink and the Account* properties read linkedAccount, each
 * guarding against the field being null.
 */
using System;
using MELDADEX.APP.Core;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.AR.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;
using MELDADEX.RMS.DB;
using MELDADEX.RMS.Common;
using MELDADEX.RMS.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Both private fields start out null, so every property and public method below handles an
    /// instance on which no Init overload has run yet.
    /// </summary>
    public class boAccountCreate : boBaseObject<aoAccountCreate>
    {
        #region private fields

        /// <summary>
        /// Set only by the Init overloads; it is the source for the Contact* properties,
        /// InitAccount and the one-argument Link.
        /// </summary>
        private IAccountLinkContact contactLink;
        /// <summary>
        /// Set by the private Init lookup or by Link(bor); it stays null when the contact has no
        /// linked account, and then AccountID returns 0.
        /// </summary>
        private borAccount linkedAccount;

        #endregion

        #region public fields

        /// <summary>
        /// Supplies the account settings read in InitAccount (UseRmsNumber) and GetCustomerLink
        /// (CustomField).
        /// </summary>
        public readonly ContextHelper CH;
        /// <summary>
        /// Used for account lookup, new and existing edits, extraction of the link record's
        /// account, and view creation.
        /// </summary>
        public readonly boAccount ACCOUNT;

        #endregion

        #region constructors

        public boAccountCreate(IBusinessContext ctx) : base(ctx)
        {
            // Both helpers are built on the same base context as the post in Link.
            CH = new ContextHelper(base.Context);
            ACCOUNT = new boAccount(base.Context);
        }

        #endregion

        #region methods

        /// <summary>
        /// Takes an int or a Guid customer ID; it checks that the customer exists before it
        /// resolves any linked account.
        /// </summary>
        public void Init(object customerid)
        {
            // && binds tighter than ||, so this reads as (int and <= 0) or (Guid and empty); a
            // value of any other type passes this check. Example: 0 throws ValueRequired, while 42
            // with no such customer reaches the next check and throws ValueNotExist.
            if (customerid is int && ((int)customerid) <= 0 || customerid is Guid && ((Guid)customerid) == Guid.Empty)
                throw new ValidationException(ResAppText.ValueRequired(rhCustomer.TableName, rhSysRecord.Field.ID));

            contactLink = GetCustomerLink(customerid);
            if (contactLink == null)
                throw new ValidationException(ResAppText.ValueNotExist(rhCustomer.TableName, rhSysRecord.Field.ID, customerid));

            // Must come after contactLink is set, because the lookup reads its ID and LinkType.
            Init();
            AcceptChanges();
        }

        /// <summary>
        /// Wraps the record as a contact without any existence check, then resolves the linked
        /// account the same way as the customer overload.
        /// </summary>
        public void Init(recAccountCreate rec)
        {
            contactLink = new AccountLinkAdIn(rec);
            Init();
            AcceptChanges();
        }

        /// <summary>
        /// With skipRetriveAccount true, only contactLink is replaced; linkedAccount keeps its
        /// earlier value and AcceptChanges is not called, so the Account* properties can describe
        /// an account that belongs to a different contact.
        /// </summary>
        public void Init(recAccountCreate rec, bool skipRetriveAccount)
        {
            if (!skipRetriveAccount)
            {
                Init(rec);
                return;
            }
            contactLink = new AccountLinkAdIn(rec);
        }

        /// <summary>
        /// Precondition: contactLink is not null. linkedAccount ends up null when GetFor finds no
        /// account for this link type and key.
        /// </summary>
        private void Init()
        {
            // The lookup key must match the one Link stores: the contact's ID, which for a store
            // customer follows the link key of the database type. The key is dynamic so GetFor
            // gets either an int or a Guid.
            dynamic linkKey = contactLink.ID;
            linkedAccount = ACCOUNT.GetFor(contactLink.LinkType, linkKey, borAccountViewMode.Base);
        }

        #endregion

        #region public properties

        public IAccountLinkContact Contact
        {
            get
            {
                return this.contactLink;
            }
        }
        /// <summary>
        /// Returns string.Empty rather than null when no contact is set, unlike the other Contact*
        /// text properties.
        /// </summary>
        public string ContactCode
        {
            get
            {
                return this.contactLink == null ? string.Empty : this.contactLink.Number;
            }
        }
        public string ContactName
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.DisplayName;
            }
        }
        public string ContactCompany
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Company;
            }
        }
        public string ContactFullName
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.FullName;
            }
        }
        /// <summary>
        /// The address properties guard only contactLink, so they expect Address to be present
        /// whenever a contact is set.
        /// </summary>
        public string ContactAddress1
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.Address1;
            }
        }
        public string ContactAddress2
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.Address2;
            }
        }
        public string ContactCity
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.City;
            }
        }
        public string ContactState
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.State;
            }
        }
        public string ContactZip
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.Zip;
            }
        }
        public string ContactCountry
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.Country;
            }
        }
        public string ContactPhone
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.Phone;
            }
        }
        public string ContactMobile
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.Mobile;
            }
        }
        public string ContactFax
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.Fax;
            }
        }
        public string ContactEMail
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.EMail;
            }
        }
        public string ContactHomePage
        {
            get
            {
                return this.contactLink == null ? null : this.contactLink.Address.HomePage;
            }
        }
        /// <summary>
        /// Maps the link type to an origin: no contact or Unknown gives Unknown; Optical or
        /// PatientMsg gives Optical; any other type gives RMS. Example: a contact whose LinkType is
        /// PatientMsg reports Optical.
        /// </summary>
        public AccountCreateOrigin ContactOrigin
        {
            get
            {
                if (this.contactLink == null || AccountLinkType.Unknown == this.contactLink.LinkType)
                    return AccountCreateOrigin.Unknown;
                if (AccountLinkType.Optical != this.contactLink.LinkType && AccountLinkType.PatientMsg != this.contactLink.LinkType)
                    return AccountCreateOrigin.RMS;
                else return AccountCreateOrigin.Optical;
            }
        }

        /// <summary>
        /// Returns 0, and AccountCode returns string.Empty, when no account is linked; the other
        /// Account* text properties return null.
        /// </summary>
        public int AccountID
        {
            get
            {
                return this.linkedAccount == null ? 0 : this.linkedAccount.ID;
            }
        }
        public string AccountCode
        {
            get
            {
                return this.linkedAccount == null ? string.Empty : this.linkedAccount.Number;
            }
        }
        public string AccountName
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Name;
            }
        }
        public string AccountCompany
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Company;
            }
        }
        public string AccountFullName
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.FullName;
            }
        }
        public string AccountAddress1
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.Address1;
            }
        }
        public string AccountAddress2
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.Address2;
            }
        }
        public string AccountCity
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.City;
            }
        }
        public string AccountState
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.State;
            }
        }
        public string AccountZip
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.Zip;
            }
        }
        public string AccountCountry
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.Country;
            }
        }
        public string AccountPhone
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.Phone;
            }
        }
        public string AccountMobile
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.Mobile;
            }
        }
        public string AccountFax
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.Fax;
            }
        }
        public string AccountEMail
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.EMail;
            }
        }
        public string AccountHomePage
        {
            get
            {
                return this.linkedAccount == null ? null : this.linkedAccount.Address.HomePage;
            }
        }

        #endregion

        #region public interface

        /// <summary>
        /// Builds an unsaved account edit prefilled from the contact, of the kind Link accepts. The
        /// contact's Number is copied only when the UseRmsNumber setting is on, and Type is
        /// assigned only when it differs from the default set by ACCOUNT.Init.
        /// </summary>
        public borAccountEdit InitAccount()
        {
            if (contactLink == null)
                throw new ValidationException(ResAppText.ErrorVariableIsNull("contact"));
            else
            {
                borAccountEdit edit = ACCOUNT.Init();

                if (CH.Settings.Account.UseRmsNumber)
                    edit.Number = contactLink.Number;
                if (edit.Type != contactLink.Type)
                    edit.Type = contactLink.Type;

                // CopyName runs first, so a non-empty contact Name set below overrides the name it
                // produced; an empty or null Name keeps it.
                edit.CopyName(contactLink.DetailName);
                edit.JobTitle = contactLink.JobTitle;
                edit.Company = contactLink.Company;
                if (!string.IsNullOrEmpty(contactLink.Name))
                    edit.Name = contactLink.Name;
                edit.CopyAddress(contactLink.Address);

                return edit;
            }
        }
        /// <summary>
        /// Loads the account in full edit mode; a missing ID, for example 99 with no such row,
        /// raises ValueNotExist instead of returning null.
        /// </summary>
        public borAccountEdit EditAccount(int ID)
        {
            borAccountEdit edit = ACCOUNT.Edit(ID, borAccountEditMode.Full);
            if (edit == null)
                throw new ValidationException(ResAppText.ValueNotExist(rhAccount.TableName, rhSysRecord.Field.ID, ID));
            else
                return edit;
        }

        /// <summary>
        /// Links using the current contact's ID, StoreID and LinkType, and stores the result so
        /// that AccountID and the other Account* properties then show the newly linked account.
        /// </summary>
        public void Link(borAccountEdit bor)
        {
            if (contactLink == null)
                throw new ValidationException(ResAppText.ErrorVariableIsNull("contact"));

            object ID = contactLink.ID;
            linkedAccount = Link(bor, ID, contactLink.StoreID, contactLink.LinkType);
        }
        /// <summary>
        /// Rejects an Unknown link type before it builds anything, then posts a link record holding
        /// the account extracted from the edit under action "L", and wraps the posted account in a
        /// Base view. Unlike Link(bor), this overload does not update linkedAccount.
        /// </summary>
        public borAccount Link(borAccountEdit bor, object ID, int StoreID, AccountLinkType type)
        {
            if (type == AccountLinkType.Unknown)
                throw new ValidationException(ResAppText.ValueRequired(rhAccountLink.Field.LinkType));

            recAccountLink rec = new recAccountLink();
            rec.Account = ACCOUNT.Extract(bor);
            rec.Type = type;
            rec.LinkID = ID;
            rec.StoreID = StoreID;

            return ACCOUNT.CreateView((doaAccount)base.BasePost(rec, "L", null), borAccountViewMode.Base);
        }

        public static int Find(int customerid)
        {
            return 0;
        }

        /// <summary>
        /// Returns null when no account is linked; otherwise it returns the linked account's own
        /// record.
        /// </summary>
        public IAccountRecord GetRecord()
        {
            return this.linkedAccount == null ? null : this.linkedAccount.GetRecord();
        }

        /// <summary>
        /// ID is dynamic, so the borCustomer.Get overload is chosen at run time from the ID's
        /// actual type, int or Guid. Returns null when no customer is found, and otherwise wraps
        /// the customer together with the configured custom field.
        /// </summary>
        public AccountLinkCustomer GetCustomerLink(dynamic ID)
        {
            borCustomer customer = borCustomer.Get(base.Context, ID, borCustomerViewMode.Base);
            return (customer != null
                ? new AccountLinkCustomer(customer, CH.Settings.Account.CustomField)
                : null);
        }
        #endregion
    }
}
