/*
 * Returns the Category table schema cached on the context, building it with tsCategoryBase and
 * storing it on the first request so later calls reuse that instance.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    public static class tsCategory
    {
        public static rrTable Build(IBusinessContext ctx)
        {
            rrTable table = ctx.TableSchema.Get("Category");
            if (table == null)
            {
                table = tsCategoryBase.Build();

                ctx.TableSchema.Add("Category", table);
            }

            return table;
        }
    }
}
