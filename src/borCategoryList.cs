namespace MELDADEX.RMS.AR.BO
{
    using System;
    using MELDADEX.APP.BO;
    using MELDADEX.APP.Core;
    using MELDADEX.APP.DB;
    using MELDADEX.AR.DB;

    // search view class
    public partial class borCategoryView : borBaseRO<dorCategoryBase>
    {
        /// <summary>
        /// A read-only row over the base record, with no owner.
        /// </summary>
        internal borCategoryView(dorCategoryBase rec) => this.RecordInit(rec);

        // property HQID - Inherited dor field (int)
        public int HQID { get { return this.REC.HQID; } }

        // property ID - Inherited dor field (int)
        public override int ID { get { return this.REC.ID; } }

        // property Name - Inherited dor field (string)
        public string Name { get { return this.REC.Name; } }

        // property Code - Inherited dor field (string)
        public string Code { get { return this.REC.Code; } }
    }

    // search class
    public partial class borCategoryList : borCategoryView, IRecordDelete, IRecordResync
    {
        private boCategoryList owner;
        /// <summary>
        /// The parent is required because Delete and Resync delegate to it.
        /// </summary>
        internal borCategoryList(boCategoryList parent, dorCategoryBase rec) : base(rec)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            owner = parent;
        }

        #region Interface IRecordDelete
        /// <summary>
        /// Deletion goes through the owning list, which applies its own checks.
        /// </summary>
        public void Delete() => owner.Delete(this);
        #endregion

        #region Interface IRecordResync
        /// <summary>
        /// Returns the list's result for resyncing this row.
        /// </summary>
        public bool Resync() => owner.Resync(this);
        #endregion
    }
}
