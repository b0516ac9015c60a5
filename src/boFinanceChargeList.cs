/*
 * Manages the editable list of finance charge records. It uses aoFinanceCharge for data access and
 * wraps each fetched record in borFinanceCharge. Any list change resets the finance charge lookup
 * dictionary. Edit fetches a record by encoded ID with a mode string, and Copy calls Edit and then
 * calls reset on the result.
 */
using System.Collections.Generic;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.APP.Resources;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO{
	public class boFinanceChargeList : boListEdit<borFinanceCharge, dorFinanceCharge,aoFinanceCharge> {

		readonly public ContextHelper CH;

		public boFinanceChargeList(IBusinessContext ctx) : base(ctx) {
			CH = new ContextHelper(Context);
		}

		public override bool AccessOK(AccessTokenType access) {
			// Reads need right 50.00; any other access needs 50.30.
			return (access == AccessTokenType.Read) ? CH.AccessOK("50.00") : CH.AccessOK("50.30");			
		}


		protected override rrTable GetTable() {
			return TableSchema.Blank("AR_FinanceCharge", "Code");
		}

		protected override borFinanceCharge CreateRec(dorFinanceCharge dor) {
			return new borFinanceCharge(this, dor);
		}

		protected override void ListChanged() {
			Context.Dictionary.Reset<loFinanceCharge>();
		}

		public borFinanceCharge Init() {
			return new borFinanceCharge(this);
		}

		public borFinanceCharge Copy(int ID, borFinanceChargeEditMode mode) {
			borFinanceCharge rec = Edit(ID, mode);
			if (rec != null) rec.reset();
			return rec;
		}

		public borFinanceCharge Edit(int ID, borFinanceChargeEditMode mode) {
			dorFinanceCharge dor = base.GetRecord(ParamEncoder.EncodeKey(ID), Mode(mode));
			if (dor == null) return null;
			return new borFinanceCharge(this, dor);
		}

		private string Mode(borFinanceChargeViewMode mode) {
			string md = "V";
			if (mode == borFinanceChargeViewMode.Full) md += "F";
			return md;
		}

		private string Mode(borFinanceChargeEditMode mode) {
			string md = "E";
			// View modes start with V and edit modes with E, and Full appends F; so a full edit
			// sends "EF" and any other edit mode sends "E".
			if (mode == borFinanceChargeEditMode.Full) md += "F";
			return md;
		}
	}
}
