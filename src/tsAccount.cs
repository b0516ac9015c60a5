using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Established tableschema for 'AR_Account' lookup queries.
	/// </summary>
	public static class tsAccount
	{
		/// <summary>
		/// Built and cache the 'AR_Account' table.
		/// </summary>
		public static rrTable Build(IBusinessContext ctx)
		{
			// first look for it in the cache
			rrTable table = ctx.TableSchema.Get("AR_Account");

			// build it from scratch if not found
			if (table == null)
			{
				// This is built only on a cache miss. The cache key must stay the same in Get and
				// Add, or the table is rebuilt on every call.
				table = MELDADEX.AR.DB.tsAccountBase.Build();

				// cache it
				ctx.TableSchema.Add("AR_Account", table);
			}

			// done
			return table;
		}
	}
}
