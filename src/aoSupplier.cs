/*
 * Serves supplier records in three forms: aoSupplier answers list queries and single-key fetches
 * through the data access layer, loSupplier fills an in-memory lookup built on aoSupplier, and
 * lorSupplier is the read-only node that lookup holds. A fetch first turns its key into a numeric
 * record ID, then reads the record and returns a doaSupplier wrapper or null. The lookup has no
 * nodes until Load has run.
 */
using System;
using System.Collections.Generic;

using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    public class aoSupplier : aoBase, IActionSelect, IActionGet
    {
        public aoSupplier(ISessionContext ctx)
            : base(ctx)
        {
        }

        /// <summary>
        /// Casts query to rrTableQuery, so a query of any other type throws InvalidCastException;
        /// rec is not used, and the key is decoded before it is passed on.
        /// </summary>
        public object Select(object query, object rec, string key, string param)
        {
            return base.DataAccess<doSupplier>().GetList(base.DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param);
        }

        /// <summary>
        /// Returns null when the key resolves to no ID or when no record exists for that ID.
        /// </summary>
        public object Get(string key, string param)
        {
            SqlDatabaseScope scope = base.DefaultScope;
            int rid;
            string code = null;
            // The value from EvaluateKey picks the lookup: no value means code holds an encoded ID
            // to decode, 0 means an exact match of code against the Code column of Supplier, and
            // any other value means the loose match.
            int? numeric = ParamEncoder.EvaluateKey(key, out code);
            if (!numeric.HasValue) { rid = ParamEncoder.DecodeKey(code); }
            else if (numeric == 0) { rid = Helper.FindRecordKeyExact(scope, "Supplier", "ID", code, "Code"); }
            else { rid = Helper.FindRecordKeyLoose(scope, "Supplier", "ID", code, "Code"); }

            // An ID of 0 means nothing was found, so the record read is skipped.
            if (rid == 0) { return null; }

            dorSupplier rec = base.DataAccess<doSupplier>().Get(scope, rid);
            if (rec == null) { return null; }

            return new doaSupplier(rec);
        }
    }

    [NumberAttribute(951001050)]
    public class loSupplier : loBase<lorSupplier, aoSupplier>
    {
        public loSupplier(IBusinessContext ctx)
            : base(ctx)
        {
        }

        public override void Load()
        {
            base.Load();

            // Runs after base.Load; each returned record is wrapped in a node and added both to HT
            // under its ID and to LS.
            dolRecord<dorSupplier> list = base.BaseSelect(null, null);
            if ((list != null) && (list.List != null))
            {
                for (int ii = 0; ii < list.List.Length; ++ii)
                {
                    lorSupplier node = new lorSupplier(this, list.List[ii]);

                    base.HT.Add(node.ID, node);
                    base.LS.Add(node);
                }
            }
        }

        /// <summary>
        /// Builds a placeholder node for a given ID and code instead of one loaded from the list.
        /// </summary>
        protected override lorSupplier CreateRec(int id, string code)
        {
            return new lorSupplier(this, id, code);
        }
    }

    public class lorSupplier : lorBase
    {
        private loSupplier owner;
        private dorSupplier record;

        /// <summary>
        /// Creates a new dorSupplier holding only id and code, unlike the other constructor, which
        /// wraps an existing record.
        /// </summary>
        internal lorSupplier(loSupplier parent, int id, string code)
        {
            if (parent == null) { throw new ArgumentNullException("parent"); }
            this.owner = parent;

            this.record = new dorSupplier();

            this.record.ID = id;
            this.record.Code = code;
        }

        /// <summary>
        /// Wraps the loaded record as is; every property reads straight through to it.
        /// </summary>
        internal lorSupplier(loSupplier parent, dorSupplier dor)
        {
            if (parent == null) { throw new ArgumentNullException("parent"); }
            if (dor == null) { throw new ArgumentNullException("record"); }

            this.owner = parent;

            this.record = dor;
        }

        public override int ID
        {
            get { return this.record.ID; }
        }

        public override string Code
        {
            get { return this.record.Code; }
        }

        public override string Name
        {
            get { return this.record.Name; }
        }

        public override bool Inactive
        {
            get { return this.record.Inactive; }
        }
    }
}
