/*
 * Keeps the links that tie one account to customer or contact records. Open sets the owning
 * account and the view filter and empties the in-memory list. The two public Add overloads copy a
 * customer or contact into a new dorAccountLinkExt with a temporary negative ID. The private Add
 * posts that record and, on success, appends a borAccountLink row. Load resets the temporary-ID
 * counter before reloading. Each borAccountLink is a read-only view over one record, and its
 * Delete goes back through the owning list.
 */
using System;
using System.Collections.Generic;
using MELDADEX.AR.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.RMS.BO;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Collection of borAccountLink objects.
    /// </summary>
    public class boAccountLink : boListView<borAccountLink, dorAccountLinkExt, aoAccountLink>
    {
        #region Data Members

        /// <summary>
        /// Built once from the business context and used only for the permission checks in
        /// AccessOK.
        /// </summary>
        public readonly ContextHelper CH;
        /// <summary>
        /// Set by Open and stamped on every link created afterwards. Before Open is called it is 0,
        /// so new links would carry account ID 0.
        /// </summary>
        int m_AccountID;
        /// <summary>
        /// Counter for temporary IDs, pre-decremented on each add, so new links get -1, -2, -3 and
        /// so on until the next Load resets it.
        /// </summary>
        int m_Sequence;

        #endregion Data Members

        #region Constructor

        //---------------------------------------------------------------------
        public boAccountLink(IBusinessContext ctx)
            : base(ctx)
        {
            CH = new ContextHelper(Context);
        }

        #endregion

        #region boBase

        //---------------------------------------------------------------------
        public override bool AccessOK(AccessTokenType access)
        {
            // List, Update and Delete each check their own permission token. Any other access
            // value is refused.
            switch (access)
            {
                case AccessTokenType.List: return (CH.AccessOK("10.80.01"));
                case AccessTokenType.Update: return (CH.AccessOK("10.80.03"));
                case AccessTokenType.Delete: return (CH.AccessOK("10.80.04"));
            }
            return false;
        }

        #endregion

        #region boListCore

        //---------------------------------------------------------------------
        protected override rrTable GetTable() { return (TableSchema.Blank("AR_AccountLink")); }
        //---------------------------------------------------------------------
        public override void Load(int page)
        {
            // Restarts temporary IDs, so the first link added after this page load gets -1 again.
            m_Sequence = 0;
            base.Load(page);
        }

        #endregion

        #region boListView

        //---------------------------------------------------------------------
        protected override borAccountLink CreateRec(dorAccountLinkExt dor) { return (new borAccountLink(this, dor)); }

        #endregion

        #region Public Methods

        //---------------------------------------------------------------------
        public void Open(int accountID)
        {
            // Open does not load rows. It stores the encoded account ID as the view's base filter
            // and remembers the account for new links.
            View.BaseFilter = ParamEncoder.EncodeKey(accountID);
            m_AccountID = accountID;
            // Clearing the list drops rows left from the previously opened account.
            _list.Clear();
        }

        //---------------------------------------------------------------------
        public int Add(borCustomerBase bor)
        {
            int id;
            // The new link always has type Customer. On an RMS database the LinkID is the AutoID
            // from bor cast to borCustomerList; on any other database it is bor.ID.
            dorAccountLinkExt rec = new dorAccountLinkExt()
            {
                ID = --m_Sequence,
                AccountID = m_AccountID,
                Type = AccountLinkType.Customer,
                LinkID = (AppSettings.Database.DatabaseType == DatabaseType.RMS ? ((borCustomerList) bor).AutoID : bor.ID),
                Number = bor.AccountNumber,
                Title = bor.Title,
                FirstName = bor.FirstName,
                LastName = bor.LastName,
                Company = bor.Company
            };
            // The customer's address is copied into the link record's own Address. StoreID is set
            // only in this overload, not in the contact overload.
            rec.Address.Copy(bor.Address);
            rec.StoreID = bor.StoreID;
            id = Add(rec);

            return id;
        }

        //---------------------------------------------------------------------
        public int Add(IContact bor, AccountLinkType type)
        {
            int id;
            // The caller supplies the link type, and the name parts come from the contact's
            // DetailName rather than from separate properties.
            dorAccountLinkExt rec = new dorAccountLinkExt()
            {
                ID = --m_Sequence,
                AccountID = m_AccountID,
                Type = type,
                LinkID = bor.ID,
                Number = bor.Number,
                Title = bor.DetailName.Title,
                FirstName = bor.DetailName.First,
                LastName = bor.DetailName.Last,
                Company = bor.Company
            };
            rec.Address.Copy(bor.Address);
            id = Add(rec);

            return id;
        }
        //---------------------------------------------------------------------
        int Add(dorAccountLinkExt rec)
        {
            int result;

            // PostRecord's return value replaces rec, so the ID reported and the row added both
            // come from the record it returns.
            rec = PostRecord(rec);

            // When PostRecord returns null, nothing is added to the list and 0 is returned. A
            // caller can therefore treat 0 as "not added", since posted temporary IDs are
            // negative.
            if (rec != null)
            {
                _list.Add(new borAccountLink(this, rec));
                result = rec.ID;
            }
            else
                result = 0;

            return result;
        }

        #endregion

    }

    /// <summary>
    /// AccountLink Business Object.
    /// </summary>
    public class borAccountLink : borBaseRO<dorAccountLinkExt>, IRecordDelete
    {
        #region Data Members

        /// <summary>
        /// The list this row belongs to. The constructor rejects null, and Delete forwards to it.
        /// </summary>
        boAccountLink m_Owner;

        #endregion

        #region Constructor

        internal borAccountLink(boAccountLink parent, dorAccountLinkExt rec)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            m_Owner = parent;
            // RecordInit sets REC, which every property of this row reads.
            RecordInit(rec);
        }

        #endregion

        #region rbInfo

        //---------------------------------------------------------------------
        public override int ID { get { return REC.ID;} }
        
        //---------------------------------------------------------------------
        public object LinkID { get { return REC.LinkID;} }

        //---------------------------------------------------------------------
        public AccountLinkType LinkType { get { return REC.Type; } }
        
        //---------------------------------------------------------------------
        public string Number { get { return REC.Number; } }
        
        //---------------------------------------------------------------------
        public string Title { get { return REC.Title; } }
        
        //---------------------------------------------------------------------
        public string FirstName { get { return REC.FirstName; } }
        
        //---------------------------------------------------------------------
        public string LastName { get { return REC.LastName; } }
        
        //---------------------------------------------------------------------
        public string Company { get { return REC.Company; } }
        
        //---------------------------------------------------------------------
        public string Address1 { get { return Address.Address1; } }
        
        //---------------------------------------------------------------------
        public string Address2 { get { return Address.Address2; } }
        
        //---------------------------------------------------------------------
        public string City { get { return Address.City; } }
        
        //---------------------------------------------------------------------
        public string State { get { return Address.State; } }
        
        //---------------------------------------------------------------------
        public string Zip { get { return Address.Zip; } }
        
        //---------------------------------------------------------------------
        public string Country { get { return Address.Country; } }
        
        //---------------------------------------------------------------------
        public string PhoneNumber { get { return Address.Phone; } }

        //---------------------------------------------------------------------
        public string EMail { get { return Address.EMail; } }

        //---------------------------------------------------------------------
        public recAddress Address { get { return REC.Address; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Remove current Contact from list.
        /// </summary>
        //---------------------------------------------------------------------
        public void Delete()
        {
            // The row does not remove itself. The owning list's Delete decides what happens to the
            // record and to its list entry.
            m_Owner.Delete(this);
        }

        #endregion

    }
}
