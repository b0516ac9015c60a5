/*
 * Returns the Item table schema cached on the context, building it with tsItemBase and storing it
 * on the first request so later calls reuse it.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    public static class tsItem
    {
        public static rrTable Build(IBusinessContext ctx)
        {
            rrTable table = ctx.TableSchema.Get("Item");
            if (table == null)
            {
                table = tsItemBase.Build();

                ctx.TableSchema.Add("Item", table);
            }

            return table;
        }
    }
}
