using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Editable list of account managers.
    /// </summary>
    public class boAccountManagerList : boListEdit<borAccountManager, dorAccountManager, aoAccountManager>
    {
        public boAccountManagerList(IBusinessContext ctx) : base(ctx)
        {}

        protected override rrTable GetTable()
        {
            return TableSchema.Blank("AR_AccountManager", "Code");
        }

        protected override borAccountManager CreateRec(dorAccountManager dor)
        {
            return new borAccountManager(this, dor);
        }

        /// <summary>
        /// Any list change resets the cached loAccountManager lookup.
        /// </summary>
        protected override void ListChanged()
        {
            Context.Dictionary.Reset<loAccountManager>();
        }

        public borAccountManager Init()
        {
            return new borAccountManager(this);
        }

        /// <summary>
        /// Loads the record the way Edit does, then turns it into an unsaved copy. Returns null
        /// when the ID is not found.
        /// </summary>
        public borAccountManager Copy(int ID, borAccountManagerEditMode mode)
        {
            borAccountManager rec = Edit(ID, mode);
            if (rec != null)
                rec.ResetKeepNew();
            return rec;
        }

        public borAccountManager Edit(int ID, borAccountManagerEditMode mode)
        {
            dorAccountManager dor = base.GetRecord(ParamEncoder.EncodeKey(ID), mode == borAccountManagerEditMode.Full ? "EF" : "E");
            return dor == null ? null : new borAccountManager(this, dor);
        }
    }
}
