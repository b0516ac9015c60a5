/*
 * Builds an in-memory list of item tax entries. Load runs the base select, wraps each returned
 * record in a lorItemTax, and adds it both to the ID-keyed table and to the ordered list.
 * lorItemTax exposes read-only ID, Code, Description as Name, Inactive and HQID from its record.
 * CreateRec makes placeholder entries from just an ID and a code.
 */
using System;

using MELDADEX.AR.DB;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Represents the list of all item tax instances.
    /// </summary>
    [APP.Common.NumberAttribute(951001025)]
    public class loItemTax : loBase<lorItemTax, aoItemTax>
    {
        public loItemTax(IBusinessContext ctx) : base(ctx) { }

        public override void Load()
        {
            lorItemTax lor;
            dolRecord<dorItemTax> dol;

            base.Load();

            // If the select returns nothing, or no list, the collections stay as base.Load left
            // them.
            dol = (dolRecord<dorItemTax>)base.BaseSelect(null, null);
            if (dol == null || dol.List == null)
                return;

            for (int i = 0; i < dol.List.Length; i++)
            {
                lor = new lorItemTax(this, dol.List[i]);
                base.HT.Add(lor.ID, lor);
                base.LS.Add(lor);
            }
        }

        protected override lorItemTax CreateRec(int id, string code)
        {
            return new lorItemTax(this, id, code);
        }
    }

    /// <summary>
    /// Represents an item tax instance.
    /// </summary>
    public class lorItemTax : lorBase
    {
        private loItemTax parent;
        private dorItemTax record;

        internal lorItemTax(loItemTax parent, int id, string code)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            this.parent = parent;
            record = new dorItemTax();
            record.ID = id;
            record.Code = code;
            // A placeholder with a nonzero ID is marked inactive, while one with ID 0 stays
            // active.
            record.Inactive = (id != 0);
        }

        /// <summary>
        /// Keeps the loaded record itself, so every property reads from that record rather than
        /// from copied values.
        /// </summary>
        internal lorItemTax(loItemTax parent, dorItemTax dor)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (dor == null)
                throw new ArgumentNullException("record");

            this.parent = parent;
            record = dor;
        }

        public override Int32 ID
        {
            get { return record.ID; }
        }

        public override String Code
        {
            get { return record.Code; }
        }

        public override String Name
        {
            get { return record.Description; }
        }

        public override Boolean Inactive
        {
            get { return record.Inactive; }
        }

        public Int32 HQID
        {
            get { return record.HQID; }
        }
    }
}
