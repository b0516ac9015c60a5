/*
 * Serves item tax records. Select passes the decoded key and the query to the item tax data access
 * and returns its list. Get turns a key into a record ID, loads that record and wraps it in a
 * doaItemTax.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Provides all services to access the item tax instances.
    /// </summary>
    public class aoItemTax : aoBase, IActionSelect, IActionGet
    {
        public aoItemTax(ISessionContext ctx) : base(ctx) { }

        public object Select(object query, object rec, string key, string param)
        {
            return base.DataAccess<doItemTax>().GetList(
                base.DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param
            );
        }

        public object Get(string key, string param)
        {
            int id;
            string code;
            int? mode;

            id = 0;

            // EvaluateKey yields a mode and a code. With no mode, the code is decoded as an ID.
            // With mode 0, Code must match exactly. With a positive mode, Code is matched loosely.
            // A negative mode leaves id at 0, so Get returns null.
            mode = ParamEncoder.EvaluateKey(key, out code);
            if (!mode.HasValue)
                id = ParamEncoder.DecodeKey(code);
            else
                if (mode == 0)
                    id = APP.DB.Helper.FindRecordKeyExact(base.DefaultScope, "ItemTax", "ID", code, "Code");
                else if (mode > 0)
                    id = (id == 0 ? APP.DB.Helper.FindRecordKeyLoose(base.DefaultScope, "ItemTax", "ID", code, "Code") : id);

            // An ID of 0 means no record was found, so the data layer is not queried and null is
            // returned.
            dorItemTax dor = (id == 0 ? null : base.DataAccess<doItemTax>().Get(base.DefaultScope, id));
            return dor == null ? null : new doaItemTax(dor);
        }
    }
}
