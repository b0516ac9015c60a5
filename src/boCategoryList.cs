/*
 * Lists categories for search: rows come from the table built by tsCategory, and each row is
 * wrapped as a borCategoryList that refers back to this list.
 */
namespace MELDADEX.RMS.AR.BO
{
    using MELDADEX.APP.BO;
    using MELDADEX.APP.Common;
    using MELDADEX.APP.Core;
    using MELDADEX.APP.DB;
    using MELDADEX.AR.DB;

    // search class
    public partial class boCategoryList : boListView<borCategoryList, dorCategoryBase, aoCategory>
    {
        public readonly ContextHelper CH;

        // constructor
        public boCategoryList(IBusinessContext ctx) : base(ctx) => CH = new ContextHelper(Context);

        /// <summary>
        /// Each allowed action has its own token. Update and any other access type return false, so
        /// rows can be viewed, created and deleted but not updated here.
        /// </summary>
        public override bool AccessOK(AccessTokenType access)
        {
            switch (access)
            {
                case AccessTokenType.View: return CH.AccessOK("10.80.01");
                case AccessTokenType.Create: return CH.AccessOK("10.80.03");
                case AccessTokenType.Delete: return CH.AccessOK("10.80.04");
                default: return false;
            }
        }
        // override
        protected override rrTable GetTable() => tsCategory.Build(Context);

        protected override borCategoryList CreateRec(dorCategoryBase dor) => new borCategoryList(this, dor);
    }
}
