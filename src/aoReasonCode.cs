using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Accesses the persistent data store for ReasonCode business objects.
	/// </summary>
	public class aoReasonCode : aoBase, IActionSelect, IActionGet, IActionPost
	{

		#region public aoReasonCode(...) - Constructor

		public aoReasonCode(ISessionContext ctx)
			: base(ctx)
		{
		}

		#endregion
		#region public object Select(...) - IAction.Select

		public object Select(object query, object rec, string key, string param)
		{
			// The key arrives encoded and is decoded before it reaches the data layer.
			return this.DataAccess<doReasonCode>().GetList(
				this.DefaultScope,
				(rrTableQuery)query,
				ParamEncoder.DecodeKey(key), param
			);
		}

		#endregion
		#region public object Post(...) - IAction.Post

		public object Post(object rec, string key, string param)
		{
			// Check inbound object.
			if (rec == null)
				throw new ArgumentNullException("record");
			dorReasonCode dor = (dorReasonCode)rec;

			// Save the record within a transaction.
			using (SqlDatabaseScope scope = this.BeginTran())
			{
				// An empty key goes through InsertRec; any other key deletes the record.
				if (String.IsNullOrEmpty(key)) this.InsertRec(scope, dor);
				else this.DeleteRec(scope, dor);
				// Commit comes before AcceptChanges, so a failed commit throws first and the
				// record keeps its pending changes.
				scope.Commit();
			}

			// Finish setting the record state.
			dor.AcceptChanges();

			// If this was a maintenance screen entry, reset myself AND the list.
			if (((BusinessContext)this.Context).Descriptor.Type == ContextTypeEnum.Maintenance)
			{
				((BusinessContext)this.Context).Dictionary.Reset<loReasonCode>();
			}

			// Return the new record back to the page.
			// - The browser will update it's currently displayed form.
			return dor;
		}

		#endregion

		#region private void InsertRec(...) - Add record

		/// <summary>
		/// Both the uniqueness check and the save run inside the caller's transaction scope.
		/// </summary>
		private void InsertRec(SqlDatabaseScope scope, dorReasonCode dor)
		{
			// Check to see if there is a code value.
			bool testCode = dor.GetParam(1);
			// Flag 1 is the index the Code setter passes to RegisterChange, so uniqueness is
			// tested only when Code was changed.
			if (testCode == true)
				Helper.TestUniqueCode(scope, 
					"AR_ReasonCode", "Code", rhSysLookup.Field.Code,
					dor.Code, dor.ID, null
				);

			// Update the ReasonCode record.
			this.DataAccess<doReasonCode>().Update(scope, dor);
		}

		#endregion
		#region private void DeleteRec(...) - Delete record

		private void DeleteRec(SqlDatabaseScope scope, dorReasonCode dor)
		{
			// Execute the data object method.
			this.DataAccess<doReasonCode>().Delete(scope, dor);
		}

		#endregion

		#region public object Get(...) - IAction.Get

		public object Get(string key, string param)
		{
			// default to the current scope
			SqlDatabaseScope scope = this.DefaultScope;

			// extract the actual key, and determine condition
			int id = 0;
			string actualKey = null;
			// A null condition means a plain encoded ID. Zero means an exact match and a positive
			// value a loose match. A negative value leaves id at 0, and nothing is fetched.
			int? keyCond = ParamEncoder.EvaluateKey(key, out actualKey);
			if (keyCond == null) id = ParamEncoder.DecodeKey(actualKey);
			else if (keyCond.Value == 0)
			{
				id = Helper.FindRecordKeyExact(scope,
					"AR_ReasonCode",
					"ID", actualKey, "Code"
				);
			}
			else if (keyCond.Value > 0)
			{
				id = Helper.FindRecordKeyLoose(scope,
					"AR_ReasonCode",
					"ID", actualKey, "Code"
				);
			}

			// go get the record from the data store
			dorReasonCode rec = (id == 0) ? null :
				this.DataAccess<doReasonCode>().Get(scope, id);
			
			// return the instance record
			return (object)rec == null ? null : rec;
		}

		#endregion
	}
}
