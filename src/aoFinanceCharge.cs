/*
 * Serves finance charge records through the action interfaces. Select passes a table query to the
 * data access object, Get turns a key into a record ID and loads that record, and Post updates or
 * deletes one record inside a transaction. After a committed Post in a server context, the finance
 * charge lookup dictionary is reset so that later lookups reload.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.Resources;
using MELDADEX.AR.BO;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO {

	public class aoFinanceCharge : aoBase, IActionSelect, IActionGet, IActionPost {

		public aoFinanceCharge(ISessionContext ctx) : base(ctx) {
		}

		public object Select(object query, object rec, string key, string param) {
			return base.DataAccess<doFinanceCharge>().GetList(DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param);
		}

		public object Post(object rec, string key, string param) {

			dorFinanceCharge r;
			if (rec == null) throw new ArgumentNullException("record");
			r = (dorFinanceCharge)rec;

			using (SqlDatabaseScope cm = base.BeginTran()) {
				// An empty key means update; any non-empty key, whatever its value, means delete.
				if (string.IsNullOrEmpty(key)) {
					Update(cm, r);
				} else {
					Delete(cm, r);
				}
				cm.Commit();
			}
			// AcceptChanges is reached only after Commit returns, so a save that throws leaves the
			// record's change state as it was.
			r.AcceptChanges();

			BusinessContext context = (BusinessContext)base.Context;
			if (context.Descriptor.Type == ContextTypeEnum.Server) {
				context.Dictionary.Reset<loFinanceCharge>();
			}

			return r;
		}


		private void Update(SqlDatabaseScope cm, dorFinanceCharge r) {

			// must test unique code before update
			if (r.GetParam(1)) {
				Helper.TestUniqueCode(cm, "AR_FinanceCharge", "Code", rhSysLookup.Field.Code, r.Code, r.ID, null);
			}
			base.DataAccess<doFinanceCharge>().Update(cm, r);
		}

		private void Delete(SqlDatabaseScope cm, dorFinanceCharge r) {
			// check relations to other tables
			if (!Helper.CheckTableRelation(cm, "AR_Account", null, r.ID, new string[] { "FinChargeID" })) Helper.ErrorTableRelation(rhFinanceCharge.TableName, r.Code, rhAccount.TableName);
			base.DataAccess<doFinanceCharge>().Delete(cm, r);
		}

		public object Get(string key, string param) {
			int id;
			string code;
			int? pkey;

			SqlDatabaseScope cm = base.DefaultScope;

			id = 0;
			// EvaluateKey splits the key into a code and a mode. No mode means the code is an
			// encoded ID, 0 means an exact Code match and above 0 means a loose Code match. A
			// negative mode leaves id at 0, so null is returned.
			pkey = ParamEncoder.EvaluateKey(key, out code);

			if (!pkey.HasValue) {
				id = ParamEncoder.DecodeKey(code);
			} else {
				if (pkey == 0) {
					id = Helper.FindRecordKeyExact(cm, "AR_FinanceCharge", "ID", code, "Code");
				} else {
					if (pkey > 0) id = Helper.FindRecordKeyLoose(cm, "AR_FinanceCharge", "ID", code, "Code");					
				}
			}
			if (id == 0) return null;
			return base.DataAccess<doFinanceCharge>().Get(cm, id);
		}

	}
}
