/*
 * Provides the editable list of payment-terms records. The boListEdit base fetches records through
 * aoPaymentTerms, and this class wraps each one in a borPaymentTerms. It checks access by token
 * type and hands out new, edited and copied records. It resets the loPaymentTerms lookup whenever
 * the list changes.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
    public class boPaymentTermsList : boListEdit<borPaymentTerms, dorPaymentTerms, aoPaymentTerms>
    {
        public readonly ContextHelper CH;
    
        public boPaymentTermsList(IBusinessContext ctx) : base (ctx)
        {
            CH = new ContextHelper(Context);
        }
        
        public override bool AccessOK(AccessTokenType access)
        {
            // Listing needs right 50.00. Every other access type is checked against 50.35.
            if (access == AccessTokenType.List)
                 return CH.AccessOK("50.00");
            else return CH.AccessOK("50.35");
        }

        protected override rrTable GetTable()
        {
            return TableSchema.Blank("AR_PaymentTerms", "Code");
        }

        protected override borPaymentTerms CreateRec(dorPaymentTerms dor)
        {
            return new borPaymentTerms(this, dor);
        }

        protected override void ListChanged()
        {
            Context.Dictionary.Reset<loPaymentTerms>();
        }

        public borPaymentTerms Init () 
        {
            return new borPaymentTerms(this);
        }

        public borPaymentTerms Copy(int ID, borPaymentTermEditMode mode)
        {
            // A copy is an edited record with reset applied. Its ID becomes 0 and its state goes
            // back to Added, so it no longer carries the source's ID.
            borPaymentTerms bo = Edit(ID, mode);
            if (bo != null)
                bo.reset(); /*reset ID*/
            
            return bo;
        }

        public borPaymentTerms Edit(int ID, borPaymentTermEditMode mode)
        {
            // The ID is encoded into a key, and the mode picks view string E or EF. If no record
            // comes back, null is returned instead of a wrapper.
            dorPaymentTerms dor = base.GetRecord(ParamEncoder.EncodeKey(ID), GetViewMode(mode));
            if (dor == null)
                return null;

            return new borPaymentTerms(this, dor); 
        }

        /// <summary>
        /// Yields V for a simple view and VF for a full one.
        /// </summary>
        private string GetViewMode(borPaymentTermViewMode mode)
        {
            string viewMode = "V"; //simple view
            if (mode == borPaymentTermViewMode.Full)
                viewMode += "F";        //full view

            return viewMode;
        }

        private string GetViewMode(borPaymentTermEditMode mode)
        {
            string viewMode = "E"; //simple edit
            if (mode == borPaymentTermEditMode.Full)
                viewMode += "F";        //full edit

            return viewMode;
        }

    }   // boPaymentTermsList
}
