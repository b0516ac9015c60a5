/*
 * Returns the Department table schema cached on the context, building it with tsDepartmentBase and
 * storing it on the first request so later calls reuse it.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    public static class tsDepartment
    {
        public static rrTable Build(IBusinessContext ctx)
        {
            rrTable table = ctx.TableSchema.Get("Department");
            if (table == null)
            {
                table = tsDepartmentBase.Build();

                ctx.TableSchema.Add("Department", table);
            }

            return table;
        }
    }
}
