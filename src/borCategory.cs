namespace MELDADEX.RMS.AR.BO
{
    using System;
    using MELDADEX.APP.BO;
    using MELDADEX.AR.DB;
    using MELDADEX.APP.DB;
    using MELDADEX.APP.Common;
    using MELDADEX.RMS.BO;
    using MELDADEX.AR.AddIn;
    using MELDADEX.AR.Common;

    // view class
    public partial class borCategory : borBaseRO<dorCategory>
    {
        // private data
        private borCategoryViewMode viewMode;
        private boCategory owner;

        // constructors
        internal borCategory(boCategory parent, doaCategory doa, borCategoryViewMode mode)
        {
            // Both a parent and a record holder with REC are required. The constructor throws
            // otherwise.
            if (parent == null) throw new ArgumentNullException("parent");
            if (doa == null || doa.REC == null) throw new ArgumentNullException("record");
            // Owner and mode are stored before the record is loaded. Resync relies on both being
            // set.
            owner = parent;
            viewMode = mode;
            this.RecordInit(doa);
        }

        // internal methods
        internal void RecordInit(doaCategory doa) => RecordInit(doa.REC);

        // properties
        internal borCategoryViewMode ViewMode { get { return viewMode; } }

        // property HQID - Inherited dor field (int)
        public int HQID { get { return this.REC.HQID; } }

        // property ID - Inherited dor field (int)
        public override int ID { get { return this.REC.ID; } }

        // property DepartmentID - Inherited dor field (int)
        public int DepartmentID { get { return this.REC.DepartmentID; } }

        // property Name - Inherited dor field (string)
        public string Name { get { return this.REC.Name; } }

        // property Code - Inherited dor field (string)
        public string Code { get { return this.REC.Code; } }

        // public methods
        public bool Resync() => owner.Resync(this);
        /// <summary>
        /// Exposes the underlying record through the interface. The view itself stays read-only.
        /// </summary>
        public ICategoryRecord GetRecord() => this.REC.GetRecord();

        /// <summary>
        /// Resolves the category object for the context through ObjectFactory, then delegates. The
        /// result is null when no record matches.
        /// </summary>
        public static borCategory Get(IBusinessContext ctx, int ID, borCategoryViewMode mode) => ((boCategory)ObjectFactory.GetObject(typeof(boCategory), ctx)).Get(ID, mode);
        public static borCategory Get(IBusinessContext ctx, string key, bool exact, borCategoryViewMode mode) => ((boCategory)ObjectFactory.GetObject(typeof(boCategory), ctx)).Get(key, exact, mode);
    }
}
