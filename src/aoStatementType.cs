/*
 * Serves statement type records. Select lists them, Get resolves a key to one record, and Post
 * saves or deletes a record inside one transaction. Post picks its action from the key: an empty
 * key updates, and any other key deletes. After the commit, the record's changes are accepted. In
 * a generic context, the cached statement type list is also reset so later lookups reread it.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Provides all services to access the Statement type instances.
    /// </summary>
    public class aoStatementType : aoBase, IActionSelect, IActionGet, IActionPost
    {
        public aoStatementType(ISessionContext ctx) : base(ctx) { }

        public object Select(object query, object rec, string key, string param)
        {
            return base.DataAccess<doStatementType>().GetList(
                base.DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param
            );
        }

        public object Post(object rec, string key, string param)
        {
            dorStatementType dor;

            if (rec == null)
                throw new ArgumentNullException("record");
            dor = (dorStatementType)rec;

            // Update or delete and Commit share one scope. If UpdateRecord or DeleteRecord throws,
            // Commit and AcceptChanges are both skipped, so the record keeps its pending changes.
            using (SqlDatabaseScope scope = base.BeginTran())
            {
                if (String.IsNullOrEmpty(key))
                    this.UpdateRecord(scope, dor);
                else
                    this.DeleteRecord(scope, dor);

                scope.Commit();
            }

            dor.AcceptChanges();

            if (((BusinessContext)base.Context).Descriptor.Type == ContextTypeEnum.Generic)
                ((BusinessContext)base.Context).Dictionary.Reset<loStatementType>();

            return dor;
        }

        private void UpdateRecord(SqlDatabaseScope scope, dorStatementType dor)
        {
            // The code uniqueness test runs only when parameter 1 of the record is set. Otherwise
            // Update proceeds without it.
            if (dor.GetParam(1))
                Helper.TestUniqueCode(scope, "AR_StatementType", "Code", rhSysLookup.Field.Code, dor.Code, dor.ID, null);
            base.DataAccess<doStatementType>().Update(scope, dor);
        }

        private void DeleteRecord(SqlDatabaseScope scope, dorStatementType dor)
        {
            // Each relation check hands a referencing account or account group to
            // ErrorTableRelation. Both checks run before Delete is reached.
            if (!Helper.CheckTableRelation(scope, "AR_Account", null, dor.ID, "StatementType"))
                Helper.ErrorTableRelation(rhStatementType.TableName, dor.Code, rhAccount.TableName);

            if (!Helper.CheckTableRelation(scope, "AR_AccountGroup", null, dor.ID, "StatementType"))
                Helper.ErrorTableRelation(rhStatementType.TableName, dor.Code, rhAccountGroup.TableName);

            base.DataAccess<doStatementType>().Delete(scope, dor);
        }

        object IActionGet.Get(string key, string param)
        {
            int id;
            string code;
            int? mode;

            id = 0;

            // Keys resolve as in aoItemTax. With no mode, an ID is decoded. With mode 0, Code must
            // match exactly. With a positive mode, Code is matched loosely. A negative mode leaves
            // id at 0 and yields null.
            mode = ParamEncoder.EvaluateKey(key, out code);
            if (!mode.HasValue)
                id = ParamEncoder.DecodeKey(code);
            else if (mode == 0)
                id = Helper.FindRecordKeyExact(base.DefaultScope, "AR_StatementType", "ID", code, "Code");
            else if (mode > 0)
            {
                if (id == 0)
                    id = Helper.FindRecordKeyLoose(base.DefaultScope, "AR_StatementType", "ID", code, "Code");
            }

            dorStatementType dor = (id == 0 ? null : base.DataAccess<doStatementType>().Get(base.DefaultScope, id));
            return dor == null ? null : dor;
        }
    }
}
