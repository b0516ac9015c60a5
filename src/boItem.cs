/*
 * Provides items to the business layer. boItem checks access per operation, loads records by ID,
 * lookup key or account link, and wraps each one as a read-only borItem or an editable
 * borItemEdit. Both wrappers keep their boItem as parent and send Resync, Update and Delete back
 * through it, so a reload uses the same mode code as the first load. borItemEdit can also be
 * filled from a recItemUpdate, and the record's state picks insert or update rules.
 */
using System;

using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.AR.BO
{
    #region Item

    public class boItem : boBaseRecord<borItemEdit, dorItem, aoItem>
    {
        public readonly ContextHelper CH;

        public boItem(IBusinessContext ctx) : base(ctx) { CH = new ContextHelper(Context); }

        /// <summary>
        /// ScanAccess is always granted. New shares the edit token with EditAccess, and any access
        /// type not listed is refused.
        /// </summary>
        public override bool AccessOK(AccessTokenType access)
        {
            switch (access)
            {
                case AccessTokenType.ScanAccess:
                    return true;
                case AccessTokenType.ViewAccess:
                    return CH.AccessOK("10.02");
                case AccessTokenType.New:
                case AccessTokenType.EditAccess:
                    return CH.AccessOK("10.03");
                case AccessTokenType.DeleteAccess:
                    return CH.AccessOK("10.04");
                default:
                    return false;
            }
        }

        public borItem Get(int ID, borItemViewMode mode)
        {
            return CreateBO((doaItem)GetRecord(ParamEncoder.EncodeKey(ID), ModeCode(mode)), mode);
        }

        /// <summary>
        /// The exact flag is encoded into the key together with the text.
        /// </summary>
        public borItem Get(string key, bool exact, borItemViewMode mode)
        {
            return CreateBO((doaItem)GetRecord(ParamEncoder.EncodeKey(key, exact), ModeCode(mode)), mode);
        }
    
        public borItem GetFor(AccountLinkType type, int ID, borItemViewMode mode)
        {
            // AccountLinkType.None returns null without a query. Otherwise the link type goes into
            // the key negated, alongside the ID.
            return type == AccountLinkType.None ?
                                null : CreateBO((doaItem)GetRecord(ParamEncoder.EncodeKey(ID, -(int)type), ModeCode(mode)), mode);
        }

        /// <summary>
        /// A missing result, or one without REC, gives null instead of an object, so callers of Get
        /// and GetFor must check for null.
        /// </summary>
        internal borItem CreateBO(doaItem doa, borItemViewMode mode)
        {
            return
               doa == null || doa.REC == null ? null : new borItem(this, doa, mode);
        }

        /// <summary>
        /// Starts a new, unsaved item in Full edit mode without reading anything from storage.
        /// </summary>
        public borItemEdit Init()
        {
            return new borItemEdit(this);
        }

        /// <summary>
        /// Loads the item for editing and then turns it into a new record with ID 0. Returns null
        /// when the source item is not found.
        /// </summary>
        public borItemEdit Copy(int ID, borItemEditMode mode)
        {
            borItemEdit bo = this.Edit(ID, mode);
            if (bo != null) bo.Copy();
            return bo;
        }

        public borItemEdit Edit(int ID, borItemEditMode mode)
        {
            doaItem doa = (doaItem)GetRecord(ParamEncoder.EncodeKey(ID), ModeCode(mode));
            return doa == null || doa.REC == null ? null : new borItemEdit(this, doa, mode);
        }

        /// <summary>
        /// Reloads with the object's own ID and view mode. Returns false and leaves the object as
        /// it was when the record is no longer found.
        /// </summary>
        internal bool Resync(borItem bo)
        {
            doaItem doa = (doaItem)GetRecord(ParamEncoder.EncodeKey(bo.ID), ModeCode(bo.ViewMode));
            if (doa == null || doa.REC == null) return false;
            bo.Resync(doa);
            return true;
        }

        /// <summary>
        /// Edit objects must first pass ValidateResync, and only then is the record reloaded with
        /// the edit mode code.
        /// </summary>
        internal bool Resync(borItemEdit bo)
        {
            if (!ValidateResync(bo)) return false;
            doaItem doa = (doaItem)GetRecord(ParamEncoder.EncodeKey(bo.ID), ModeCode(bo.Mode));
            if (doa == null || doa.REC == null) return false;
            bo.Resync(doa);
            return true;
        }

        internal void Update(borItemEdit bo)
        {
            UpdateCore(bo);
        }

        internal void Delete(borItemEdit bo)
        {
            DeleteCore(bo);
        }

        internal doaItem Extract(borItemEdit bo)
        {
            return (doaItem)ExtractCore(bo, true, null);
        }


        /// <summary>
        /// borItemViewMode.Full gives "VF" and any other view mode gives "V". The edit overload
        /// below gives "EF" or "E" in the same way.
        /// </summary>
        private String ModeCode(borItemViewMode mode)
        {
            String key = "V";
            if (mode == borItemViewMode.Full) key += "F";
            return key;
        }

        private String ModeCode(borItemEditMode mode)
        {
            String key = "E";
            if (mode == borItemEditMode.Full) key += "F";
            return key;
        }
    }

    /// <summary>
    /// Read-only item wrapper. Every property reads straight from REC, which Resync replaces with a
    /// freshly loaded record.
    /// </summary>
    public class borItem : borBaseRO<dorItem>, MELDADEX.RMS.BO.borItemBase
    {
        /// <summary>
        /// The mode is stored before Resync so that later reloads through the parent use the same
        /// mode code.
        /// </summary>
        internal borItem(boItem parent, doaItem doa, borItemViewMode mode)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            if (doa == null || doa.REC == null) throw new ArgumentNullException("record");
            this.parent = parent;
            this.viewmode = mode;
            this.Resync(doa);
        }

        internal void Resync(doaItem doa)
        {
             RecordInit(doa.REC);
        }

        #region Properties

        private borItemViewMode viewmode;
        private boItem parent;

        internal borItemViewMode ViewMode { get { return this.viewmode; } }
        #endregion Properties

        #region FromRECord

        public override int ID { get { return this.REC.ID; } }

        public ItemTypeEnum ItemType { get { return REC.ItemType; } }
        public String ItemTypeList { get { return REC.ItemTypeList; } }
        public String ItemLookupCode { get { return REC.ItemLookupCode; } }
        public String Description { get { return REC.Description; } }
        public Boolean Inactive { get { return REC.Inactive; } }
        public Decimal Quantity { get { return REC.Quantity; } }
        public Decimal Price { get { return REC.Price; } }
        #endregion FromRECord

        public bool Resync() { return this.parent.Resync(this); }

        #region Services

        public IItemRecord GetRecord() { return this.REC.GetRecord(); }

        #endregion Services

        #region Static Methodss

       /// <summary>
       /// Gets the boItem for the context from ObjectFactory and forwards the call to its Get.
       /// </summary>
       public static borItem Get(IBusinessContext ctx, int ID, borItemViewMode mode)
        {
            boItem bo = (boItem)ObjectFactory.GetObject(typeof(boItem), ctx);
            return bo.Get(ID, mode);
        }

       public static borItem Get(IBusinessContext ctx, string key, bool exact, borItemViewMode mode)
       {
           boItem bo = (boItem)ObjectFactory.GetObject(typeof(boItem), ctx);
           return bo.Get(key, exact, mode);
       }
        #endregion Static Methodss

    }

    /// <summary>
    /// Editable item wrapper. Each setter writes into REC and then registers the change by field
    /// name.
    /// </summary>
    public class borItemEdit : borBase<dorItem>, IRecordDelete
    {

        /// <summary>
        /// Order matters here: parent must be set before InitCom, because the lookup methods handed
        /// over there read parent.CH.
        /// </summary>
        internal borItemEdit(boItem parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
            this.editMode = borItemEditMode.Full;  
            InitCom();
 
            // New records start with RecState New, and CopyRecord later uses that state to choose
            // insert rules.
            dorItem rec = new dorItem();
            rec.RecState = DataRecState.New;

            this.RecordInit(rec);
        }
        internal borItemEdit(boItem parent, doaItem doa, borItemEditMode mode)
        {

            if (parent == null) throw new ArgumentNullException("parent");
            if (doa == null || doa.REC == null) throw new ArgumentNullException("record");
            this.parent = parent;
            this.editMode = mode;
            InitCom();
            Resync(doa);
        }

        /// <summary>
        /// Each lookup model receives a method that reads its dictionary from the parent's
        /// ContextHelper.
        /// </summary>
        private void InitCom()
        {
            _AccountGroup = new lomAccountGroup(AccountGroup_Dictionary);
            _AccountManager = new lomAccountManager(AccountManager_Dictionary);
            _PaymentTerms = new lomPaymentTerms(PaymentTerms_Dictionary);
            _FinanceCharge = new lomFinanceCharge(FinanceCharge_Dictionary);
            _StatementType = new lomStatementType(StatementType_Dictionary);

        }
        internal void Resync(doaItem doa)
        {
            this.RecordInit(doa.REC);
        }


        /// <summary>
        /// Takes the data returned for this object, converts it to doaItem and replaces the current
        /// record with its REC.
        /// </summary>
        protected override void ObjectSynch(object dat, string key)
        {
            doaItem doa = ConvertExt.ObjectToClass<doaItem>(dat);
            this.RecordInit(doa.REC);
        }

        /// <summary>
        /// Packs the current record into a new doaItem for the base to save.
        /// </summary>
        protected override object ObjectExtract(string key)
        {
            doaItem doa = new doaItem(this.RecordPack());
            return doa;
        }

        /// <summary>
        /// Resets the change state to New and clears ID. The loaded field values stay, but the
        /// record is no longer tied to the original ID.
        /// </summary>
        internal void Copy()
        {
            REC.ResetChanges(DataRecState.New);
            REC.ID = 0;
        }

        #region Properties

        private borItemEditMode editMode;
        private boItem parent;
        public borItemEditMode Mode { get { return this.editMode; } }

        internal boItem Owner { get { return this.parent; } }

        /// <summary>
        /// The switch has no effect, so the result is always the base HasChanges.
        /// </summary>
        public override Boolean HasChanges()
        {
            switch (this.editMode)
            {
                case borItemEditMode.Full: break;
            }
            return base.HasChanges();
        }

        protected override void RecordBuild() { }

        #endregion Properties

        #region FromRECord

        public override int ID { get { return this.REC.ID; } }

        public ItemTypeEnum ItemType
        {
            get { return REC.ItemType; }
            // ItemType, Quantity and Price register by name only, while the other setters also
            // pass 0 or 1.
            set { REC.ItemType = value; RegisterChange("ItemType"); }
        }
        public String ItemLookupCode
        {
            get { return REC.ItemLookupCode; }
            set { REC.ItemLookupCode = value; RegisterChange(1, "ItemLookupCode"); }
        }
        public String Description
        {
            get { return REC.Description; }
            set { REC.Description = value; RegisterChange(0, "Description"); }
        }
        public Boolean Inactive
        {
            get { return REC.Inactive; }
            set { REC.Inactive = value; RegisterChange(0, "Inactive"); }
        }
        public Decimal Quantity
        {
            get { return REC.Quantity; }
            set { REC.Quantity = value; RegisterChange("Quantity"); }
        }
        public Decimal Price
        {
            get { return REC.Price; }
            set { REC.Price = value; RegisterChange("Price"); }
        }
        #endregion FromRECord

        protected override bool EnableFieldChange { get { return true; } }

        protected override void RecordBeforeUpdate() { }

        #region UpdateFromRec

        /// <summary>
        /// A null rec throws before anything changes. A New record gets insert rules, and any other
        /// state gets update rules.
        /// </summary>
        public void CopyRecord(recItemUpdate rec)
        {
            if (rec == null) throw new ArgumentNullException("rec");
            if (REC.RecState == DataRecState.New) SetValueRecItemUpdate_INSERT(rec); else SetValueRecItemUpdate_UPDATE(rec);
        }
        /// <summary>
        /// Only fields whose value differs are assigned, so unchanged fields are not registered.
        /// For example, the same Price with a new Description registers only Description. Inactive
        /// and ItemType are not copied here.
        /// </summary>
        private void SetValueRecItemUpdate_UPDATE(recItemUpdate rec)
        {
            if (ItemLookupCode != rec.ItemLookupCode) ItemLookupCode = rec.ItemLookupCode;
            if (Description != rec.Description) Description = rec.Description;
            if (Quantity != rec.Quantity) Quantity = rec.Quantity;
            if (Price != rec.Price) Price = rec.Price;
        }
        /// <summary>
        /// Null or empty strings are skipped. Inactive, Quantity and Price bypass the setters and
        /// go straight into REC, followed by a single RegisterChange with a null name. ItemType is
        /// not copied.
        /// </summary>
        private void SetValueRecItemUpdate_INSERT(recItemUpdate rec)
        {
            if (!string.IsNullOrEmpty(rec.ItemLookupCode)) ItemLookupCode = rec.ItemLookupCode;
            if (!string.IsNullOrEmpty(rec.Description)) Description = rec.Description;
            REC.Inactive = rec.Inactive;
            REC.Quantity = rec.Quantity;
            REC.Price = rec.Price;
            RegisterChange((string)null);
        }
        #endregion UpdateFromRec


        #region Services


        /// <summary>
        /// Saving, deleting and reloading all go through the parent boItem.
        /// </summary>
        public void Update()
        {
            parent.Update(this);
        }

        public void Delete()
        {
            parent.Delete(this);
        }

        public bool Resync() { return this.parent.Resync(this); }

        public IItemRecord GetRecord() { return this.REC.GetRecord(); }
        #endregion Services

        #region Static Methodss
        public static borItemEdit Edit(IBusinessContext ctx, int ID, borItemEditMode mode)
        {
            boItem bo = (boItem)ObjectFactory.GetObject(typeof(boItem), ctx);
            return bo.Edit(ID, mode);
        }
        #endregion Static Methodss

        #region Combos Dictionary

        /// <summary>
        /// These methods are handed to the lookup models in InitCom and read the parent's current
        /// dictionaries when called.
        /// </summary>
        private IDictionary<lorAccountGroup> AccountGroup_Dictionary() { return parent.CH.Dictionary.AccountGroups; }
        lomAccountGroup _AccountGroup;
        private IDictionary<lorAccountManager> AccountManager_Dictionary() { return parent.CH.Dictionary.AccountManagers; }
        lomAccountManager _AccountManager;
        private IDictionary<lorPaymentTerms> PaymentTerms_Dictionary() { return parent.CH.Dictionary.PaymentTerms; }
        lomPaymentTerms _PaymentTerms;
        private IDictionary<lorFinanceCharge> FinanceCharge_Dictionary() { return parent.CH.Dictionary.FinanceCharges; }
        lomFinanceCharge _FinanceCharge;
        private IDictionary<lorStatementType> StatementType_Dictionary() { return parent.CH.Dictionary.StatementTypes; }
        lomStatementType _StatementType;

        #endregion Combos Dictionary


    }

    #endregion Item


}
