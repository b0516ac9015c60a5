using System;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Common;
using MELDADEX.RMS.BO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.RMS.AR.BO {

    /// <summary>
    /// Presents a store customer as an account-link contact. Every value except Account is read
    /// straight from the wrapped customer on each access. ID is the key a link holds: the
    /// customer's AutoID on an RMS database, its ID on any other (doRmsCustomer.KeyColumn).
    /// </summary>
    public class AccountLinkCustomer : IAccountLinkContact {

        #region CTOR

        private borCustomer _bor;
        private int _customField;

        public AccountLinkCustomer(borCustomer bor, int customField) {
            if (bor == null) throw new ArgumentNullException("bor");
            _bor = bor; _customField = customField;
        }

        #endregion

        #region IContact

        public int ID { get { return AppSettings.Database.DatabaseType == DatabaseType.RMS ? _bor.AutoID : _bor.ID; } }
        public string Number { get { return _bor.AccountNumber; } }
        public string Name { get { return null; } }
        public AccountType Type { get { return AccountType.Undefined; } }
        public string FullName { get { return _bor.FullName; } }
        public string JobTitle { get { return string.Empty; } }
        public string Company { get { return _bor.Company; } }
        public IContactName DetailName { get { return _bor.DetailName; } }
        public IContactAddress Address { get { return _bor.Address; } }

        public string Account {
            get {
                // _customField chooses which of the five custom text fields holds the linked
                // account. Any value outside 1 to 5 gives a null Account.
                switch (_customField) {
                    case 1: return _bor.CustomText1;
                    case 2: return _bor.CustomText2;
                    case 3: return _bor.CustomText3;
                    case 4: return _bor.CustomText4;
                    case 5: return _bor.CustomText5;
                    default: return null;
                }
            }
        }

        #endregion

        #region IAccountLinkContact

        public int StoreID { get { return _bor.StoreID; } }
        public Guid SyncGuid { get { return _bor.SyncGuid; } }
        public AccountLinkType LinkType { get { return AccountLinkType.Customer; } }

        public string DisplayName { get { return ContactFormat.GetName(DetailName, ContactNameFormatOptions.None); } }

        #endregion

    }

}
