using MELDADEX.APP.Core;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Represents a list of ReasonCode business objects and manages
	/// interactions with the persistent data store.
	/// </summary>
	public class boReasonCodeList : boListEdit<borReasonCode, dorReasonCode, aoReasonCode>
	{

		#region Authentication

		/// <summary>
		/// Read access needs right "50.00"; every other access kind needs "50.40".
		/// </summary>
		public override bool AccessOK(AccessTokenType access)
		{
			// wrt the ReasonCode database table
			if (access == AccessTokenType.Read)
				return this.CH.AccessOK("50.00");
			else
				return this.CH.AccessOK("50.40");
		}

		#endregion
		#region Dictionary - Name

		protected override rrTable GetTable()
		{
			return TableSchema.Blank(
				"AR_ReasonCode", "Code"
			);
		}

		protected override borReasonCode CreateRec(dorReasonCode dor)
		{
			return new borReasonCode(this, dor);
		}

		/// <summary>
		/// Resetting the cached lookup makes the next lookup use reload the changed codes.
		/// </summary>
		protected override void ListChanged()
		{
			base.Context.Dictionary.Reset<loReasonCode>();
		}

		#endregion

		#region public ContextHelper CH { get; }

		public readonly ContextHelper CH;

		#endregion


		#region public boReasonCodeList(...) - Constructor

		public boReasonCodeList(IBusinessContext ctx)
			: base(ctx)
		{
			// for building context sensitive dictionaries
			this.CH = new ContextHelper(base.Context);
		}

		#endregion

		#region Create - Init and Copy methods

		public borReasonCode Init()
		{
			return new borReasonCode(this);
		}

		/// <summary>
		/// Returns null when the source ID is not found.
		/// </summary>
		public borReasonCode Copy(int ID, borReasonCodeEditMode mode)
		{
			// first go pull a copy from the database
			borReasonCode toEdit = this.Edit(ID, mode); 
			           // ^ this is a clean record
			if (toEdit != null)
			{
				// next, reinitialize for a new insertion
				toEdit.PrepForInsert();
			}

			// done
			return toEdit;
		}

		#endregion
		#region Edit - Pre-existing records

		public borReasonCode Edit(int ID, borReasonCodeEditMode mode)
		{
            // get the row record
            string param = this.EncodeMode(mode);
            // The ID is passed encoded, with the mode string as the param.
            dorReasonCode dor = base.GetRecord(
                ParamEncoder.EncodeKey(ID), param
            );

            // if the record found, create the ro wrapper
            return (dor == null) ? null :
                new borReasonCode(this, dor);
		}


		private string EncodeMode(borReasonCodeViewMode Mode)
		{
			// Minimum gives "V" and Full gives "VF".
			string param = "V";
			if (Mode == borReasonCodeViewMode.Full) param += "F";
			return param;
		}

		private string EncodeMode(borReasonCodeEditMode Mode)
		{
			// Minimum gives "E" and Full gives "EF". The data layer receives this string as its
			// param.
			string param = "E";
			if (Mode == borReasonCodeEditMode.Full) param += "F";
			return param;
		}

		#endregion
	}
}
