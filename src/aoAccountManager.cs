using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Server-side actions for account managers: list select, single get, and post, which saves
    /// or deletes rows in AR_AccountManager.
    /// </summary>
    public class aoAccountManager : aoBase, IActionSelect, IActionGet, IActionPost
    {
        public aoAccountManager(ISessionContext ctx) : base(ctx)
        {}

        public object Select(object query, object rec, string key, string param)
        {
            return DataAccess<doAccountManager>().GetList(DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param);
        }

        /// <summary>
        /// An empty key saves the record and any other key deletes it; AcceptChanges runs only
        /// after the commit.
        /// </summary>
        public object Post(object rec, string key, string param)
        {
            if (rec == null)
                throw new ArgumentNullException("record");

            dorAccountManager dor = (dorAccountManager)rec;
            using (SqlDatabaseScope scope = BeginTran())
            {
                if (String.IsNullOrEmpty(key))
                    Insert(scope, dor);
                else
                    Delete(scope, dor);
                scope.Commit();
            }
            dor.AcceptChanges();
            return dor;
        }

        private void Insert(SqlDatabaseScope scope, dorAccountManager dor)
        {
            if (dor.GetParam(1))
                Helper.TestUniqueCode(scope, "AR_AccountManager", "Code", rhSysLookup.Field.Code, dor.Code, dor.ID, null);
            DataAccess<doAccountManager>().Update(scope, dor);
        }

        /// <summary>
        /// A manager that an account or an account group uses cannot be deleted.
        /// </summary>
        private void Delete(SqlDatabaseScope scope, dorAccountManager dor)
        {
            if (!Helper.CheckTableRelation(scope, "AR_Account", null, dor.ID, "ManagerID"))
                Helper.ErrorTableRelation(rhAccountManager.TableName, dor.Code, rhAccount.TableName);
            if (!Helper.CheckTableRelation(scope, "AR_AccountGroup", null, dor.ID, "ManagerID"))
                Helper.ErrorTableRelation(rhAccountManager.TableName, dor.Code, rhAccountGroup.TableName);
            DataAccess<doAccountManager>().Delete(scope, dor);
        }

        /// <summary>
        /// A plain key is an ID; 0 asks for an exact and a positive value for a loose code match.
        /// </summary>
        public object Get(string key, string param)
        {
            int ID = 0;
            string code;
            int? keyKind = ParamEncoder.EvaluateKey(key, out code);
            if (!keyKind.HasValue) ID = ParamEncoder.DecodeKey(code);
            else if (keyKind.Value == 0) ID = Helper.FindRecordKeyExact(DefaultScope, "AR_AccountManager", "ID", code, "Code");
            else if (keyKind.Value > 0) ID = Helper.FindRecordKeyLoose(DefaultScope, "AR_AccountManager", "ID", code, "Code");
            if (ID == 0)
                return null;
            return DataAccess<doAccountManager>().Get(DefaultScope, ID);
        }
    }
}
