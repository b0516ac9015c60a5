/*
 * Read-only, in-memory lookup of statement types: loStatementType fills itself with
 * lorStatementType nodes after the base load, lorStatementType exposes each record's fields
 * including DataSet, Template and Options, and lomStatementType resolves an ID or a code through a
 * DictionaryResolver. A lookup value that matches no valid node throws ValidationException, while
 * zero and empty values resolve to null instead of failing.
 */
using System;
using System.Collections.Generic;

using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    [NumberAttribute(101101031)]
    public class loStatementType : loBase<lorStatementType, aoStatementType>
    {
        public loStatementType(IBusinessContext ctx)
            : base(ctx)
        {
        }

        public override void Load()
        {
            base.Load();

            // Runs after base.Load; each returned record is wrapped in a node and added both to HT
            // under its ID and to LS.
            dolRecord<dorStatementType> list = base.BaseSelect(null, null);
            if ((list != null) && (list.List != null))
            {
                for (int ii = 0; ii < list.List.Length; ++ii)
                {
                    lorStatementType node = new lorStatementType(this, list.List[ii]);

                    base.HT.Add(node.ID, node);
                    base.LS.Add(node);
                }
            }
        }

        /// <summary>
        /// Builds a placeholder node for a given ID and code; see the constructor below for how
        /// such a placeholder is flagged.
        /// </summary>
        protected override lorStatementType CreateRec(int id, string code)
        {
            return new lorStatementType(this, id, code);
        }
    }

    public class lorStatementType : lorBase
    {
        private loStatementType owner;
        private dorStatementType record;

        /// <summary>
        /// Placeholder holding only id and code; any nonzero id is marked Inactive, so id 7 gives
        /// Inactive true while id 0 stays active.
        /// </summary>
        internal lorStatementType(loStatementType parent, int id, string code)
        {
            if (parent == null) { throw new ArgumentNullException("parent"); }
            this.owner = parent;

            this.record = new dorStatementType();

            this.record.ID = id;
            this.record.Code = code;
            this.record.Inactive = (id != 0);
        }

        /// <summary>
        /// Wraps a loaded record; every property reads straight through to it.
        /// </summary>
        internal lorStatementType(loStatementType parent, dorStatementType dor)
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

        public int DataSet
        {
            get { return this.record.DataSet; }
        }

        public string Template
        {
            get { return this.record.Template; }
        }

        public string Options
        {
            get { return this.record.Options; }
        }
    }

    public class lomStatementType : lomBase<lorStatementType>
    {
        public lomStatementType(DictionaryResolver<lorStatementType> dic)
            : base(dic)
        {
        }

        /// <summary>
        /// 0 returns null without a lookup; any other ID must map to a node whose IsValid is true,
        /// otherwise a ValidationException naming the table, the ID field and the value is thrown.
        /// </summary>
        public lorStatementType Resolve(int value)
        {
            lorStatementType rec = null;
            if (value != 0)
            {
                rec = base.Dictionary[value];
                if (rec == null || !rec.IsValid) { throw new ValidationException(ResAppText.ValueInvalid(rhStatementType.TableName, rhSysRecord.Field.ID, value)); }
            }

            return rec;
        }

        /// <summary>
        /// Same rule for codes: null or empty returns null, otherwise the code must resolve to a
        /// valid node or a ValidationException naming the Code field is thrown.
        /// </summary>
        public lorStatementType Resolve(string value)
        {
            lorStatementType rec = null;
            if (!string.IsNullOrEmpty(value))
            {
                rec = base.Dictionary[value];
                if (rec == null || !rec.IsValid) { throw new ValidationException(ResAppText.ValueInvalid(rhStatementType.TableName, rhSysLookup.Field.Code, value)); }
            }

            return rec;
        }
    }
}
