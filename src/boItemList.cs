/*
 * Lists items for browsing. boItemList checks list-level access, gets its table from tsItem.Build
 * and wraps each row as a borItemList. borItemView exposes the row's fields read-only, and
 * borItemList adds Delete and Resync, which hand the row back to the owning list.
 */
using System;

using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{

    #region ItemBaseView

    public class boItemList : boListView<borItemList, dorItemBase, aoItem>
    {
        public readonly ContextHelper CH;

        public boItemList(IBusinessContext ctx) : base(ctx) { CH = new ContextHelper(Context); }

        /// <summary>
        /// These tokens differ from the single-item ones. New and ViewAccess are not listed, so
        /// they are refused.
        /// </summary>
        public override bool AccessOK(MELDADEX.APP.Common.AccessTokenType access)
        {
            switch (access)
            {
                case MELDADEX.APP.Common.AccessTokenType.ScanAccess:
                    return CH.AccessOK("10.80.01");
                case MELDADEX.APP.Common.AccessTokenType.EditAccess:
                    return CH.AccessOK("10.80.03");
                case MELDADEX.APP.Common.AccessTokenType.DeleteAccess:
                    return CH.AccessOK("10.80.04");
                default:
                    return false;
            }
        }

        protected override rrTable GetTable() { return tsItem.Build(Context); }

        /// <summary>
        /// Called for each row the base view produces. The list passes itself as parent so that row
        /// actions can reach it.
        /// </summary>
        protected override borItemList CreateRec(dorItemBase dor)
        {
            return new borItemList(this, dor);
        }

    }

    /// <summary>
    /// Read-only row; every property reads straight from REC.
    /// </summary>
    public class borItemView : borBaseRO<dorItemBase>
    {
        internal borItemView(dorItemBase rec)
        {
            this.RecordInit(rec);
        }

        #region Properties

        public override int ID { get { return this.REC.ID; } }

        public String ItemLookupCode { get { return this.REC.ItemLookupCode; } }
        public MELDADEX.AR.AddIn.ItemTypeEnum ItemType { get { return this.REC.ItemType; } }
        public String ItemTypeList { get { return this.REC.ItemTypeList; } }
        public String Description { get { return this.REC.Description; } }
        public Boolean Inactive { get { return this.REC.Inactive; } }
        public Decimal Quantity { get { return this.REC.Quantity; } }
        public Decimal Price { get { return this.REC.Price; } }
        #endregion Properties
    }

    public class borItemList : borItemView, IRecordDelete, IRecordResync
    {
        boItemList parent;

        /// <summary>
        /// The base constructor stores the record before parent is checked, and a null parent still
        /// throws.
        /// </summary>
        internal borItemList(boItemList parent, dorItemBase rec)
            : base(rec)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
        }

        #region ServiceListRecord

        /// <summary>
        /// Both actions are handled by the owning list, which receives the row itself.
        /// </summary>
        public void Delete() { this.parent.Delete(this); }
        public bool Resync() { return parent.Resync(this); }
        #endregion ServiceListRecord
    }

    #endregion ItemBaseView
}
