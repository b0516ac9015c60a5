/*
 * Captures an account-creation record as a read-only account-link contact. The constructor copies
 * each value once into private fields, gathering the name parts into a contact name record and the
 * flat address fields into an address record. The getters return those copies, so later
 * reassignment of the source record's fields does not reach this object. FullName and DisplayName
 * format the stored name record on each read.
 */
using System;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO {

    public class AccountLinkAdIn : IAccountLinkContact {

        #region CTOR

        private int p_id;
        private string p_number;
        private string p_name;
        private AccountType p_type;
        private string p_jobTitle;
        private string p_company;
        private recContactName p_detailName;
        private recAddress p_address;
        private string p_account;
        private AccountLinkType p_linkType;
        private int p_storeID;
        private Guid p_syncGuid;

        public AccountLinkAdIn(recAccountCreate rec) {
            // A null record and a record whose LinkType is Undefined both raise
            // ArgumentNullException, so every instance carries a defined link type.
            if (rec == null || rec.LinkType == AccountLinkType.Undefined) throw new ArgumentNullException("rec");
            p_id = rec.ID;
            p_number = rec.Number;
            p_name = rec.Name;
            p_type = rec.Type;
            p_jobTitle = rec.JobTitle;
            p_company = rec.Company;
            // Exposed as DetailName, and formatted by FullName and by DisplayName's fallback.
            p_detailName = new recContactName();
            p_detailName.Title = rec.Title;
            p_detailName.First = rec.FirstName;
            p_detailName.Middle = rec.MiddleName;
            p_detailName.Last = rec.LastName;
            p_detailName.Suffix = rec.Suffix;
            // Exposed through the IContactAddress view as Address.
            p_address = new recAddress();
            p_address.Address1 = rec.Address1;
            p_address.Address2 = rec.Address2;
            p_address.City = rec.City;
            p_address.State = rec.State;
            p_address.Zip = rec.Zip;
            p_address.Country = rec.Country;
            p_address.Phone = rec.Phone;
            p_address.Mobile = rec.Mobile;
            p_address.Fax = rec.Fax;
            p_address.EMail = rec.EMail;
            p_address.HomePage = rec.HomePage;
            p_address.IM = rec.IM;
            p_account = rec.Account;
            p_linkType = rec.LinkType;
            p_storeID = rec.StoreID;
            p_syncGuid = rec.SyncGuid;
        }

        #endregion

        #region IAccountLinkContact

        public Guid SyncGuid { get { return p_syncGuid; } }
        public int StoreID { get { return p_storeID; } }

        #endregion
        #region IContact

        public int ID { get { return p_id; } }
        public string Number { get { return p_number; } }
        public string Name { get { return p_name; } }
        public AccountType Type { get { return p_type; } }
        public string FullName { get { return p_detailName.GetText(ContactNameFormatOptions.None); } }
        public string JobTitle { get { return p_jobTitle; } }
        public string Company { get { return p_company; } }
        public IContactName DetailName { get { return p_detailName; } }
        public IContactAddress Address { get { return p_address; } }
        public string Account { get { return p_account; } }
        public AccountLinkType LinkType { get { return p_linkType; } }
        public string DisplayName {
            get {
                // A non-empty stored Name wins. Otherwise a Business account shows its Company and
                // any other type shows the formatted contact name. Example: empty Name, Type
                // Business, Company set gives the company.
                return string.IsNullOrEmpty(p_name) ? 
                    p_type == AccountType.Business ? Company : ContactFormat.GetName(DetailName, ContactNameFormatOptions.None)
                    : p_name;
            }
        }

        #endregion
        
    }

}
