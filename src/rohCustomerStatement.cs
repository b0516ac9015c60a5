/*
 * Report header that exposes the owning report's date range as read-only values, read from the
 * report on each access.
 */
namespace MELDADEX.RMS.AR.BO
{
	using System;

	public class rohCustomerStatement : rohBaseAr
	{
		private readonly roCustomerStatement _report;

		public rohCustomerStatement(roCustomerStatement ro)
			: base(ro)
		{
			_report = ro;
		}

		public DateTime? StartingDate
		{
			get { return _report.StartingDate; }
		}

		public DateTime? ClosingDate
		{
			get { return _report.ClosingDate; }
		}
	}
}
