/*
 * Holds an editable category record for boCategory, which creates it either blank for a new record
 * or from a fetched doaCategory, and which receives its Update, Delete and Resync calls. Setters
 * write to the underlying record and register the change, and Name also registers the unique-name
 * option. CopyRecord applies an update record, taking the insert path for new records and the
 * change-only path otherwise. ObjectExtract and ObjectSynch move the record out and in as a
 * doaCategory. Lookup lists for account groups, managers, payment terms, finance charges and
 * statement types are read through the owner's dictionary.
 */
namespace MELDADEX.RMS.AR.BO
{
    using System;
    using System.Collections.Generic;
    using MELDADEX.APP.BO;
    using MELDADEX.APP.Core;
    using MELDADEX.AR.Common;
    using MELDADEX.AR.AddIn;
    using MELDADEX.AR.DB;
    using MELDADEX.APP.DB;
    using MELDADEX.APP.Common;
    using MELDADEX.RMS.DB;
    using MELDADEX.RMS.BO;
    using MELDADEX.RMS.Common;

    // edit class
    public partial class borCategoryEdit : borBase<dorCategory>, IRecordDelete
    {
        private borCategoryEditMode editMode;
        private boCategory owner;

        // lookup
        private lomAccountGroup accountGroups;
        private lomAccountManager accountManagers;
        private lomPaymentTerms paymentTerms;
        private lomFinanceCharge financeCharges;
        private lomStatementType statementTypes;

        // constructors
        internal borCategoryEdit(boCategory parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            owner = parent;
            // A blank item always edits in Full mode and starts from an empty record marked New,
            // so CopyRecord takes the insert path.
            editMode = borCategoryEditMode.Full;
            InitLookups();
            dorCategory rec = new dorCategory();
            rec.RecState = DataRecState.New;
            this.RecordInit(rec);
        }
        internal borCategoryEdit(boCategory parent, doaCategory doa, borCategoryEditMode mode)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            if (doa == null || doa.REC == null) throw new ArgumentNullException("record");
            owner = parent;
            editMode = mode;
            InitLookups();
            this.RecordInit(doa);
        }

        private void InitLookups()
        {
            // Each lookup gets a delegate rather than a list, so the dictionary is read through
            // owner.CH when the delegate runs. For this reason, both constructors assign owner
            // before calling this.
            accountGroups = new lomAccountGroup(() => owner.CH.Dictionary.AccountGroups);
            accountManagers = new lomAccountManager(() => owner.CH.Dictionary.AccountManagers);
            paymentTerms = new lomPaymentTerms(() => owner.CH.Dictionary.PaymentTerms);
            financeCharges = new lomFinanceCharge(() => owner.CH.Dictionary.FinanceCharges);
            statementTypes = new lomStatementType(() => owner.CH.Dictionary.StatementTypes);
        }
        internal void RecordInit(doaCategory doa) => RecordInit(doa.REC);

        protected override void ObjectSynch(object dat, string key)
        {
            doaCategory doa = ConvertExt.ObjectToClass<doaCategory>(dat);
            RecordInit(doa.REC);
        }

        protected override object ObjectExtract(string key) 
        {
            doaCategory doa = new doaCategory(RecordPack());
            return doa;
        }
        internal void SetNewCopyMode()
        {
            // Resets the change state to New before clearing the ID, so the record is treated as
            // unsaved.
            this.REC.ResetChanges(DataRecState.New);
            this.REC.ID = 0;
        }

        // properties
        public borCategoryEditMode Mode { get { return editMode; } }
        internal boCategory Owner { get { return owner; } }

        public override bool HasChanges()
        {
            switch(editMode)
            {
                case borCategoryEditMode.Full: return base.HasChanges();
                default: return base.HasChanges();
            }
        }

        protected override void RecordBuild()
        {
        }

        // property HQID - Inherited dor field (int)
        public int HQID { get { return this.REC.HQID; } }

        // property ID - Inherited dor field (int)
        public override int ID { get { return this.REC.ID; } }

        // property DepartmentID - Inherited dor field (int)
        public int DepartmentID { get { return this.REC.DepartmentID; } }

        // property Name - Inherited dor field (string)
        public string Name
        {
            get { return this.REC.Name; }
            // Registers the change with the TestUniqueName option, the flag that
            // aoDepartment.Insert reads through GetParam before testing Name for uniqueness. Code
            // below registers with option 0.
            set { this.REC.Name = value; this.RegisterChange((int)boOptions.TestUniqueName, "Name"); }
        }

        // property Code - Inherited dor field (string)
        public string Code
        {
            get { return this.REC.Code; }
            set { this.REC.Code = value; RegisterChange(0, "Code"); }
        }

        #region Interface IRecord

        protected override bool EnableFieldChange { get { return true; } }

        protected override void RecordBeforeUpdate() { }

        public void Update() => owner.UpdateItem(this);
        public void Delete() => owner.DeleteItem(this);

        #endregion

        #region Additional public methods

        public bool Resync() => owner.Resync(this);
        public ICategoryRecord GetRecord() => this.REC.GetRecord();
        public void CopyRecord(recCategoryUpdate rec)
        {
            if (rec == null) throw new ArgumentNullException("rec");
            if (this.REC.RecState == DataRecState.New)
                this.CopyInsert(rec);
            else
                this.CopyUpdate(rec);
        }
        private void CopyUpdate(recCategoryUpdate rec)
        {
            // Only values that differ are assigned, so unchanged fields do not go through the
            // setters and register a change.
            if (Name != rec.Name) Name = rec.Name;
            if (Code != rec.Code) Code = rec.Code;
        }
        private void CopyInsert(recCategoryUpdate rec)
        {
            // HQID and Code are written to the record directly, bypassing the setters, while a
            // non-empty Name goes through its setter with the unique-name option.
            // RegisterChange(null) is then called once for the whole insert.
            REC.HQID = rec.HQID;
            if (!string.IsNullOrEmpty(rec.Name)) Name = rec.Name;
            this.REC.Code = rec.Code;
            RegisterChange(null);
        }

        public static borCategoryEdit Edit(IBusinessContext ctx, int ID, borCategoryEditMode mode) => ((boCategory)ObjectFactory.GetObject(typeof(boCategory), ctx)).Edit(ID, mode);
        #endregion
    }
}
