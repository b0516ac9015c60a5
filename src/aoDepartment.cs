/*
 * Serves as the data-access endpoint for departments: Select passes a table query to
 * doDepartmentList, Get resolves a key to one department record, and Post inserts or deletes
 * inside a transaction. Get and Post each open their own scope from the base class. Insert is
 * internal and takes the caller's scope, so it can run inside another transaction without
 * committing it.
 */
namespace MELDADEX.RMS.AR.BO
{
    using System;
    using MELDADEX.APP.BO;
    using MELDADEX.APP.DB;
    using MELDADEX.APP.Core;
    using MELDADEX.APP.Common;
    using MELDADEX.APP.Resources;
    using MELDADEX.AR.AddIn;
    using MELDADEX.AR.Common;
    using MELDADEX.AR.DB;

    public class aoDepartment : aoBase, IActionSelect, IActionGet, IActionPost
    {
        // constructor
        public aoDepartment(ISessionContext ctx) : base(ctx) { }

        /// <summary>
        /// Decodes the key before passing it on, so callers supply the encoded form. The query must
        /// be an rrTableQuery or the cast throws, and rec is ignored.
        /// </summary>
        public object Select(object query, object rec, string key, string param) => doDepartmentList.Get(base.DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param);
        public object Get(string key, string param)
        {
            int ID;
            string ky = null;

            dorDepartment rec;
            doaDepartment doa;

            using (SqlDatabaseScope scope = base.DefaultScope)
            {
                // EvaluateKey splits the key into ky and a mode. Null means ky holds an encoded
                // ID. Zero means an exact Name match, positive a loose Name match, and negative
                // an account link whose type is the negated mode.
                int? mode = ParamEncoder.EvaluateKey(key, out ky);
                if (mode == null) ID = ParamEncoder.DecodeKey(ky);
                else if (mode == 0)
                {
                    ID = MELDADEX.APP.DB.Helper.FindRecordKeyExact(scope, "Department", "ID", ky, "Name");
                }
                else if (mode > 0)
                {
                    ID = MELDADEX.APP.DB.Helper.FindRecordKeyLoose(scope, "Department", "ID", ky, "Name");
                }
                else
                {
                    // The link look-up decodes ky as an ID and passes the mode negated as the link
                    // type.
                    ID = base.DataAccess<doAccountLink>().GetID(scope, ParamEncoder.DecodeKey(ky), (AccountLinkType)(-mode.Value));
                }

                // An ID of zero means nothing matched, so null is returned before any record load.
                // A nonzero ID whose row is missing also yields null.
                if (ID == 0) return null;
                rec = base.DataAccess<doDepartment>().Get(scope, ID);
                if (rec == null) return null;
                doa = new doaDepartment(rec);
            }
            return doa;
        }
        public object Post(object rec, string key, string param)
        {
            doaDepartment doa = null;
            if (rec == null) throw new ArgumentNullException("record");
            using (SqlDatabaseScope scope = base.BeginTran())
            {
                // A null or empty key means insert, and the record must then be a doaDepartment.
                // Any other key deletes and expects a dorDepartmentBase, so the returned doa stays
                // null after a delete.
                if (string.IsNullOrEmpty(key))
                    doa = Insert(scope, (doaDepartment)rec);
                else
                    Delete(scope, (dorDepartmentBase)rec);
                // Commit is reached only when Insert or Delete returns without throwing.
                scope.Commit();
            }
            return doa;
        }

        // internal methods
        internal doaDepartment Insert(SqlDatabaseScope scope, doaDepartment doa)
        {
            if (doa == null || doa.REC == null) throw new ArgumentNullException("record");

            dorDepartment rec = doa.REC;

            // A blank Name is rejected only for new records. The uniqueness check below runs only
            // when the TestUniqueName option was set on the record, and it is given rec.ID along
            // with the name.
            if (rec.RecState == DataRecState.New && string.IsNullOrEmpty(rec.Name))
                throw new ValidationException(ResAppText.ValueNotBlank(rhDepartment.Field.Name));
            if (rec.GetParam((int)boOptions.TestUniqueName))
                MELDADEX.APP.DB.Helper.TestUniqueCode(scope, "Department", "Name", rhDepartment.Field.Name, rec.Name, rec.ID);

            base.DataAccess<doDepartment>().Update(scope, doa);

            return doa;
        }
        private void Delete(SqlDatabaseScope scope, dorDepartmentBase rec) => base.DataAccess<doDepartment>().Delete(scope, rec);
    }
}
