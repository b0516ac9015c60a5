/*
 * Serves account statement data. Select hands a table query and decoded key to the statement data
 * access for a list, and Find works out which statement period a print request means. Find fills
 * the caller's record with starting date, closing date and number, taken from the request or from
 * a stored statement found by account id, statement number or closing date. It returns false when
 * the request lacks the value its mode needs or no statement is found.
 */
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

using MELDADEX.AR.BO;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

using static MELDADEX.APP.BO.ParamEncoder;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Account Statement Application Service
	/// </summary>
	public class aoAccountStatement : MELDADEX.APP.BO.aoBase, MELDADEX.APP.BO.IActionSelect
	{
		#region " CONSTRUCTOR ..."

		public aoAccountStatement(MELDADEX.APP.BO.ISessionContext ctx)
			: base(ctx)
		{
		}

		#endregion

		#region " Service operations (CRUD)"

		/// <summary>
		/// Select
		/// </summary>
		/// <param name="query"></param>
		/// <param name="rec"></param>
		/// <param name="key"></param>
		/// <param name="param"></param>
		public object Select(object query, object rec, string key, string param)
		{
			return DataAccess<doAccountStatement>().GetList(DefaultScope, (rrTableQuery)query, DecodeKey(key), param);
		}

		/// <summary>
		/// Find
		/// </summary>
		/// <param name="dbs"></param>
		/// <param name="id"></param>
		/// <param name="req"></param>
		/// <param name="rec"></param>
		public bool Find(SqlDatabaseScope dbs, int id, datPrintStatement req, recStatementBase rec)
		{
			dorAccountStatement dor;
			switch (req.Mode)
			{
				case StatementPrintMode.DateRange:
					// DateRange does no lookup and copies the request's own dates and number; only
					// a missing closing date fails.
					if (req.ClosingDate == null) return false;
					rec.StartingDate = req.StartingDate;
					rec.ClosingDate = req.ClosingDate.Value;
					rec.Number = req.Number;
					return true;

				case StatementPrintMode.RecentStatement:
					// RecentStatement looks up by account id alone and copies that stored
					// statement's period and number.
					dor = DataAccess<doAccountStatement>().Get(dbs, id);
					if (dor == null) return false;
					rec.StartingDate = dor.StartingDate;
					rec.ClosingDate = dor.ClosingDate;
					rec.Number = dor.Number;
					return true;

				case StatementPrintMode.SpecificStatementNr:
					if (req.Number == null) return false;
					dor = DataAccess<doAccountStatement>().Get(dbs, id, req.Number.Value);
					if (dor == null) return false;
					rec.StartingDate = dor.StartingDate;
					rec.ClosingDate = dor.ClosingDate;
					rec.Number = dor.Number;
					return true;

				case StatementPrintMode.SpecificClosingDate:
					if (req.ClosingDate == null) return false;
					dor = DataAccess<doAccountStatement>().Get(dbs, id, req.ClosingDate.Value);
					if (dor == null) return false;
					rec.StartingDate = dor.StartingDate;
					rec.ClosingDate = dor.ClosingDate;
					rec.Number = dor.Number;
					return true;

				case StatementPrintMode.SpecificPeriod:
					// Once a closing date is given this mode always returns true and keeps the
					// requested dates, found or not.
					if (req.ClosingDate == null) return false;

					rec.StartingDate = req.StartingDate;
					rec.ClosingDate = req.ClosingDate.Value;
					dor = DataAccess<doAccountStatement>().Get(dbs, id, req.ClosingDate.Value);

					//locate statement of the same period
					if (dor != null)
					{
						// The number is copied only when the statement closing on that date also
						// starts on the requested starting date; a statement with a different
						// start leaves rec.Number unchanged.
						if (dor.StartingDate == req.StartingDate) rec.Number = dor.Number;
					}
					return true;
			}
			// Any other mode returns false and leaves rec unchanged.
			return false;
		}

		#endregion
	}
}
