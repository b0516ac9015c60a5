/*
 * Lists accounts page by page, optionally limited to one store. Each row is a borAccountList,
 * which adds Delete and Resync to the read-only borAccountView; both forward to the owning list.
 * Permission checks use the context helper, and the table layout comes from tsAccount built with
 * the context. bomAccount is separate: it holds static helpers that return custom-field
 * descriptors, each with a running column index.
 */
using System;
using System.Collections.Generic;
using MELDADEX.RMS.Common;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using MELDADEX.AR.BO;
using MELDADEX.RMS.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.AR.BO
{

    /// <summary>
    /// Collection of borAccountList objects.
    /// </summary>
    public class boAccountList : boListView<borAccountList, dorAccountBase, aoAccount>
    {
        /// <summary>
        /// Built once from the business context and used only by AccessOK.
        /// </summary>
        public readonly ContextHelper CH;
        /// <summary>
        /// Store filter. It keeps its default of 0, meaning no store filter, unless the store
        /// constructor sets it.
        /// </summary>
        int m_StoreID;

        /// <summary>
        /// Create new list.
        /// </summary>
        /// <param name="ctx">Business Context.</param>
        //---------------------------------------------------------------------
        public boAccountList(IBusinessContext ctx)
            : base(ctx)
        {
            CH = new ContextHelper(Context);
        }
        /// <summary>
        /// Create new list.
        /// </summary>
        /// <param name="ctx">Business Context.</param>
        /// <param name="storeID">Specify store.</param>
        //---------------------------------------------------------------------
        public boAccountList(IBusinessContext ctx, int storeID) : this(ctx)
        {
            // The base constructor runs first, so CH already exists when the store ID is stored.
            m_StoreID = storeID;
        }
        //---------------------------------------------------------------------
        public override void Load(int page)
        {
            // Only a positive store ID writes a query parameter, for example store 7 gives
            // "StoreID:7". It is set before base.Load so that this load uses it. A zero or
            // negative store ID leaves Parameter as it was.
            if (m_StoreID > 0)
                View.Query.Parameter = String.Format("StoreID:{0}", m_StoreID);
            base.Load(page);
        }

        #region boBase Overrides

        //---------------------------------------------------------------------
        public override bool AccessOK(AccessTokenType access)   // override if using permission tokens
        {
            // Listing needs no token. Read, Update and Delete each check their own token, and any
            // other access value is refused.
            switch (access)
            {
                case AccessTokenType.List: return (true);
                case AccessTokenType.Read: return (CH.AccessOK("10.02"));
                case AccessTokenType.Update: return (CH.AccessOK("10.03"));
                case AccessTokenType.Delete: return (CH.AccessOK("10.04"));
            }
            return (false);
        }

        #endregion

        #region boListCore Overrides

        //---------------------------------------------------------------------
        protected override rrTable GetTable() { return (tsAccount.Build(Context)); }

        #endregion

        #region boListView<, dorBase> members

        //---------------------------------------------------------------------
        protected override borAccountList CreateRec(dorAccountBase dor) { return (new borAccountList(this, dor)); }

        #endregion

    }

    /// <summary>
    /// ReadOnly AccountView class.
    /// </summary>
    public class borAccountView : borBaseRO<dorAccountBase>, borAccountBase, ILookupable, IRecord, IContact
    {
        #region Constructor

        //---------------------------------------------------------------------
        internal borAccountView(dorAccountBase rec) { RecordInit(rec); }

        #endregion

        #region rbInfo

        //---------------------------------------------------------------------
        public override int ID { get { return REC.ID; } }

        #endregion

        #region IRecord

        //---------------------------------------------------------------------
        public DateTime LastUpdated { get { return (REC.LastUpdated); } }

        #endregion

        #region ILookupable

        //---------------------------------------------------------------------
        public string LookupCode { get { return (REC.Number); } }

        //---------------------------------------------------------------------
        public string LookupName { get { return (REC.Name); } }

        #endregion

        #region IAccountView
        
        //---------------------------------------------------------------------
        public string Number { get { return REC.Number; } }

        //---------------------------------------------------------------------
        public string Name { get { return REC.Name; } }

        //---------------------------------------------------------------------
        public string ExtCode { get { return REC.ExtCode; } }

        //---------------------------------------------------------------------
        public IContactName DetailName { get { return REC.DetailName; } }

        //---------------------------------------------------------------------
        public string FullName { get { return REC.DetailName.GetText(ContactNameFormat.FirstLast); } }

        //---------------------------------------------------------------------
        public string JobTitle { get { return REC.JobTitle; } }

        //---------------------------------------------------------------------
        public string Company { get { return REC.Company; } }

        //---------------------------------------------------------------------
        public AccountType Type { get { return REC.Type; } }

        //---------------------------------------------------------------------
        public AccountStatus Status { get { return REC.Status; } }

        //---------------------------------------------------------------------
        public int GroupID { get { return REC.GroupID; } }
        
        //---------------------------------------------------------------------
        public int PayTermsID { get { return REC.PayTermsID; } }
        
        //---------------------------------------------------------------------
        public int FinChargeID { get { return REC.FinChargeID; } }
        
        //---------------------------------------------------------------------
        public int ManagerID { get { return REC.ManagerID; } }
        
        //---------------------------------------------------------------------
        public int CurrencyID { get { return REC.CurrencyID; } }
        
        //---------------------------------------------------------------------
        public decimal CreditLimit { get { return REC.CreditLimit; } }
        
        //---------------------------------------------------------------------
        public decimal? Balance { get { return REC.Balance; } }
        
        //---------------------------------------------------------------------
        public int BillingAccount {get { return REC.BillingAccount; }}
        
        //---------------------------------------------------------------------
        public string BillingAccountCode {get { return REC.BillingAccountCode; }}

        //---------------------------------------------------------------------
        public string AddressLine1 { get { return Address.Address1; } }
        
        //---------------------------------------------------------------------
        public string AddressLine2 { get { return Address.Address2; }}
        
        //---------------------------------------------------------------------
        public string AddressCity {get { return Address.City; }}
        
        //---------------------------------------------------------------------
        public string AddressState { get { return Address.State; } }
        
        //---------------------------------------------------------------------
        public string AddressZip { get { return Address.Zip; }}
        
        //---------------------------------------------------------------------
        public string AddressCountry { get { return Address.Country; }}
        
        //---------------------------------------------------------------------
        public string AddressPhone {get { return Address.Phone; }}
        
        //---------------------------------------------------------------------
        public string AddressMobile {get { return Address.Mobile; }}
        
        //---------------------------------------------------------------------
        public string AddressEMail { get { return Address.EMail; } }

        //---------------------------------------------------------------------
        public IContactAddress Address {get { return REC.Address; }}

        #endregion

    }

    /// <summary>
    /// Account Business Object.
    /// </summary>
    public class borAccountList : borAccountView, IRecordDelete, IRecordResync
    {
        #region Data Members

        /// <summary>
        /// The list that created this row. Delete and Resync forward to it, so the row cannot act
        /// without it.
        /// </summary>
        boAccountList m_Owner;

        #endregion

        #region Constructor

        //---------------------------------------------------------------------
        internal borAccountList(boAccountList parent, dorAccountBase rec) : base(rec)
        {
            // A null parent is rejected after base(rec) has already run RecordInit.
            if (parent == null) throw new ArgumentNullException("parent");

            m_Owner = parent;
        }

        #endregion

        #region Public Methods

        //---------------------------------------------------------------------
        public void Delete()
        {
            // Deleting goes through the owning list, which handles the record and its list entry.
            m_Owner.Delete(this);
        }
        //---------------------------------------------------------------------
        public bool Resync()
        {
            // Returns whatever the owning list reports for resyncing this row.
            return (m_Owner.Resync(this));
        }

        #endregion

    }
}

namespace MELDADEX.RMS.AR.BO
{
  /// <summary>
  /// Static helpers that return custom-field descriptors, each pairing a field name and a label
  /// with a running column index.
  /// </summary>
  public class bomAccount
  {
        //---------------------------------------------------------------------
        public static rrCustomFieldDat[] GetCustomFields(int id)
        {
            // The offset is 0 for every id except 101100004, which gets 18. With 101100003 or any
            // other id, the indexes run 1–5 for text, 6–10 for numbers and 11–15 for dates. With
            // 101100004 they run 19–23, 24–28 and 29–33.
            int offset = 0;
            if ((id == 101100003) || (id == 101100004))
                offset = (id == 101100003 ? 0 : 18);

            List<rrCustomFieldDat> result = new List<rrCustomFieldDat>();
            // Adds CustomText1 to CustomText5, each labelled by rhSysCustom.FieldText for the same
            // number.
            for (int i = 1; i <= 5; i++)
                result.Add(new rrCustomFieldDat("CustomText" + i.ToString(), rhSysCustom.FieldText(i), offset + i));
            // Moves the offset past the five text fields so the number fields continue the index
            // sequence without overlap.
            offset += 5;
            for (int i = 1; i <= 5; i++)
                result.Add(new rrCustomFieldDat("CustomNumber" + i.ToString(), rhSysCustom.FieldNumber(i), offset + i));
            offset += 5;
            // Adds the five date fields after another shift of five, giving 15 descriptors in all.
            for (int i = 1; i <= 5; i++)
                result.Add(new rrCustomFieldDat("CustomDate" + i.ToString(), rhSysCustom.FieldDate(i), offset + i));

            return (result.ToArray());
        }
        //---------------------------------------------------------------------
        public static rrCustomFieldDat[] GetCustomFieldsItem()
        {
            // Starts at 15, so SubDescription1 to SubDescription3 get indexes 16–18, right after
            // the 15 indexes GetCustomFields uses at offset 0.
            int offset = 15;
            List<rrCustomFieldDat> result = new List<rrCustomFieldDat>();
            for (int i = 1; i <= 3; i++)
                result.Add(new rrCustomFieldDat("SubDescription" + i.ToString(), rhSysCustom.FieldSubDescription(i), offset + i));

            return (result.ToArray());
        }

  }
}
