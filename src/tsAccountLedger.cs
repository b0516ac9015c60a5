using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Established tableschema for 'AR_LedgerEntry' lookup queries.
	/// </summary>
	public static class tsAccountLedger
	{
		/// <summary>
		/// Built and cache the 'AR_LedgerEntry' table.
		/// </summary>
		public static rrTable Build(IBusinessContext ctx)
		{
			// first look for it in the cache
			rrTable table = ctx.TableSchema.Get("AR_LedgerEntry");

			// build it from scratch if not found
			if (table == null)
			{
				// This is built only on a cache miss. The key passed to Add must match the key
				// passed to Get, or every call rebuilds the table.
				table = MELDADEX.AR.DB.tsAccountLedgerBase.Build();

				// cache it
				ctx.TableSchema.Add("AR_LedgerEntry", table);
			}

			// done
			return table;
		}
	}
}
