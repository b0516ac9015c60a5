using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Represents the full business object for AccountFind inquiries
	/// </summary>
	public class boAccountFind : boListView<borAccountView, dorAccountBase, aoAccountFind>
	{
		#region Declarations

		public readonly ContextHelper CH;

		#endregion
		#region Datatable

		protected override rrTable GetTable()
		{
			return TableSchema.Blank(
				"AR_Account", "Number"
			);
		}

		#endregion
		#region CreateRec

		protected override borAccountView CreateRec(dorAccountBase dor)
		{
			return new borAccountView(dor);
		}

		#endregion        

		public boAccountFind(IBusinessContext ctx)
			: base(ctx)
		{
			// Created from the base context so the helper and the list share one business context.
			this.CH = new ContextHelper(base.Context);
		}

		#region Methods

		public void Open(rrFilterConditionSql[] filters)
		{
			// The system filters must be set before Load, because the load runs the view's query
			// with them.
			base.View.Query.SystFilters = filters;
			this.Load(0);
		}

		/// <summary>
		/// The first account, by number, with that last name and company; null when none has them.
		/// A null and an empty last name or company match alike.
		/// </summary>
		public borAccountView Find(string lastName , string company)
		{
			base.View.Query.SystFilters = new rrFilterConditionSql[] {
				new rrFilterConditionSql("Last", rrFilterComparisionOperator.Equal, lastName ?? string.Empty),
				new rrFilterConditionSql("Company", rrFilterComparisionOperator.Equal, company ?? string.Empty) };
			this.Load(0);
			return this.Count == 0 ? null : this[0];
		}

		#endregion
	}
}
