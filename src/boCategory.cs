/*
 * Provides the business-level entry points for categories: it checks access, fetches records
 * through the aoCategory action object and wraps them as read-only borCategory or editable
 * borCategoryEdit items. Every fetch encodes a key with ParamEncoder and adds a view or edit key
 * built from the mode, so Full mode requests differ from other modes only by a trailing F. Null or
 * empty results become null items rather than exceptions. Updates, deletes and extraction are
 * handed straight to the base class for the edit items that call back into it.
 */
namespace MELDADEX.RMS.AR.BO
{
    using MELDADEX.APP.BO;
    using MELDADEX.APP.Common;
    using MELDADEX.APP.DB;
    using MELDADEX.APP.Resources;
    using MELDADEX.AR.AddIn;
    using MELDADEX.AR.Common;
    using MELDADEX.AR.DB;
    using MELDADEX.RMS.BO;

    // business object
    public partial class boCategory : boBaseRecord<borCategoryEdit, dorCategory, aoCategory>
    {
        public readonly ContextHelper CH;

        // constructor
        public boCategory(IBusinessContext ctx) : base(ctx) => CH = new ContextHelper(Context);

        /// <summary>
        /// Viewing is always allowed. Update, create and delete each need their own access token
        /// from CH, and any other access type is refused.
        /// </summary>
        public override bool AccessOK(AccessTokenType access)
        {
            switch(access)
            {
                case AccessTokenType.View: return true;
                case AccessTokenType.Update: return CH.AccessOK("10.02");
                case AccessTokenType.Delete: return CH.AccessOK("10.04");
                case AccessTokenType.Create: return CH.AccessOK("10.03");
                default: return false;
            }
        }

        // public methods
        public borCategory Get(int ID, borCategoryViewMode mode) => CreateInstance((doaCategory)base.GetRecord(ParamEncoder.EncodeKey(ID), CreateViewKey(mode)), mode);
        public borCategory Get(string key, bool exact, borCategoryViewMode mode) => CreateInstance((doaCategory)base.GetRecord(ParamEncoder.EncodeKey(key, exact), CreateViewKey(mode)), mode);
        /// <summary>
        /// Category-of-RV links return null without a lookup. Other link types are sent with the
        /// type negated as the key mode, so a type valued 3 is encoded with mode -3.
        /// </summary>
        public borCategory GetFor(AccountLinkType type, int ID, borCategoryViewMode mode) => type == AccountLinkType.CategoryOfRV ? null : CreateInstance((doaCategory)base.GetRecord(ParamEncoder.EncodeKey(ID, -(int)type), CreateViewKey(mode)), mode);

        // internal methods
        internal borCategory CreateInstance(doaCategory doa, borCategoryViewMode mode) => (doa == null || doa.REC == null) ? null : new borCategory(this, doa, mode);

        // public methods
        public borCategoryEdit Init() => new borCategoryEdit(this);
        public borCategoryEdit Copy(int ID, borCategoryEditMode mode)
        {
            borCategoryEdit item = Edit(ID, mode);
            // Marks the loaded record as new with ID 0, so the copy no longer refers to the source
            // row.
            if (item != null) item.SetNewCopyMode();
            return item;
        }
        public borCategoryEdit Edit(int ID, borCategoryEditMode mode)
        {
            doaCategory doa = (doaCategory)base.GetRecord(ParamEncoder.EncodeKey(ID), CreateEditKey(mode));
            return (doa == null || doa.REC == null) ? null : new borCategoryEdit(this, doa, mode);
        }

        // internal methods
        internal bool Resync(borCategory item)
        {
            doaCategory doa = (doaCategory)base.GetRecord(ParamEncoder.EncodeKey(item.ID), CreateViewKey(item.ViewMode));
            if (doa == null || doa.REC == null) return false;
            item.RecordInit(doa);
            return true;
        }
        internal bool Resync(borCategoryEdit item)
        {
            // The base class checks the edit item first; if that check fails, no fetch is made.
            if (!base.ValidateResync(item)) return false;
            doaCategory doa = (doaCategory)base.GetRecord(ParamEncoder.EncodeKey(item.ID), CreateEditKey(item.Mode));
            if (doa == null || doa.REC == null) return false;
            item.RecordInit(doa);
            return true;
        }
        internal void UpdateItem(borCategoryEdit item) => base.UpdateCore(item);
        internal void DeleteItem(borCategoryEdit item) => base.DeleteCore(item);
        internal doaCategory ExtractItem(borCategoryEdit item) => (doaCategory)base.ExtractCore(item, true, null);

        // private methods
        private string CreateViewKey(borCategoryViewMode mode)
        {
            // Full view mode gives "VF" and any other mode "V"; CreateEditKey does the same with
            // "EF" and "E".
            string key = "V";
            if (mode == borCategoryViewMode.Full) key = key + "F";
            return key;
        }
        private string CreateEditKey(borCategoryEditMode mode)
        {
            string key = "E";
            if (mode == borCategoryEditMode.Full) key = key + "F";
            return key;
        }
    }
}
