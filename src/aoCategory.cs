/*
 * Serves Category records to callers through three entry points: listing, fetching one record by a
 * key, and saving or deleting inside a transaction. Select hands the query straight to
 * doCategoryList in the default scope. Get first turns the key into an integer ID, then loads the
 * record and wraps it in a doaCategory. Post opens a transaction, sends the record to Add
 * (validate, then Update) or to Delete, and commits.
 */
using System;
using R = MELDADEX.AR.Common.rhCategory.Field;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;
using MELDADEX.AR.AddIn;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Authorization for Category access.
    /// </summary>
    public class aoCategory : aoBase, IActionSelect, IActionGet, IActionPost
    {
        #region Constructors

        //---------------------------------------------------------------------
        public aoCategory(ISessionContext ctx) : base(ctx) { }

        #endregion

        #region IActionSelect

        //---------------------------------------------------------------------
        public object Select(object query, object rec, string key, string param)
        {
            // The key is decoded to an integer before it reaches the list query, and the query
            // object must be an rrTableQuery or the cast throws.
            return (doCategoryList.Get(DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param));
        }
        #endregion

        #region IActionGet

        //---------------------------------------------------------------------
        public object Get(string key, string param)
        {
            int id;
            dorCategory rec;
            doaCategory doa = null;
            int? v;

            SqlDatabaseScope scope = DefaultScope;

            // EvaluateKey splits the key into a mode and the remaining text k, and the mode picks
            // how k becomes an ID. With no mode, k is an encoded ID. Mode 0 matches the Name
            // column exactly and a positive mode matches it loosely. A negative mode is negated
            // and converted to an AccountLinkType, and the account-link lookup maps the decoded k
            // to an ID. For example, mode -2 passes type value 2.
            v = ParamEncoder.EvaluateKey(key, out string k);
            if (!v.HasValue)
                id = ParamEncoder.DecodeKey(k);
            else if (v.GetValueOrDefault() == 0)
                id = Helper.FindRecordKeyExact(scope, "Category", "ID", k, "Name");
            else if (v.GetValueOrDefault() > 0)
                id = Helper.FindRecordKeyLoose(scope, "Category", "ID", k, "Name");
            else
                id = DataAccess<doAccountLink>().GetID(scope, ParamEncoder.DecodeKey(k), ConvertExt.ObjectToEnum<AccountLinkType>(-v));

            // Only a positive ID is loaded. A zero or negative result, such as no name match,
            // skips the Category read, so Get returns null.
            if (id > 0)
            {
                rec = DataAccess<doCategory>().Get(scope, id);
                // The doaCategory wrapper is built only when the data layer returns a record;
                // otherwise Get returns null.
                doa = (rec != null ? new doaCategory(rec) : null);
            }

            return (doa);
        }

        #endregion

        #region IActionPost

        //---------------------------------------------------------------------
        public object Post(object rec, string key, string param)
        {
            // Stays null on the delete path, so Post returns null after a delete.
            doaCategory result = null;

            if (rec == null)
                throw new ArgumentNullException("record");

            // If Add or Delete throws, control leaves this block and the scope is disposed without
            // Commit being called.
            using (SqlDatabaseScope scope = BeginTran())
            {
                // An empty key saves (adds or updates). Any other key, the ID a delete posts, deletes
                // and returns null. Commit runs only if that step did not throw.
                if (string.IsNullOrEmpty(key))
                    result = Add(scope, (doaCategory)rec);
                else
                    Delete(scope, (dorCategoryBase)rec);
                scope.Commit();
            }

            return (result);
        }
        #endregion

        #region Transaction Methods

        //---------------------------------------------------------------------
        internal doaCategory Add(SqlDatabaseScope scope, doaCategory doa)
        {
            dorCategory rec;

            // Both the wrapper and the record inside it are required. Either one missing throws
            // before any database work.
            if ((doa == null) || (doa.REC == null)) throw new ArgumentNullException("record");

            rec = doa.REC;
            // A blank name is rejected only when the record is being added. A record already
            // stored passes this check even when its name is empty.
            if ((rec.RecState == DataRecState.Add) && (string.IsNullOrEmpty(rec.Name))) throw new MELDADEX.APP.Core.ValidationException(ResAppText.ValueNotBlank(rhCategory.Field.Name));
            // The uniqueness test runs only when the record carries the TestUniqueName option. It
            // gets the name and the record's own ID.
            if (rec.GetParam((int)boOptions.TestUniqueName))
                Helper.TestUniqueCode(scope, "Category", "Name", R.Name, rec.Name, rec.ID);
            // Update serves both new and existing records, and the same doaCategory is returned to
            // Post.
            DataAccess<doCategory>().Update(scope, doa);

            return (doa);
        }
        //---------------------------------------------------------------------
        void Delete(SqlDatabaseScope scope, dorCategoryBase rec) { DataAccess<doCategory>().Delete(scope, rec); }

        #endregion

    }
}
