using System;
using System.Collections.Generic;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.APP.Resources;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Represents the account report that shows the account aging.
	/// </summary>
	/// <seealso cref="rorAccountBase"/>
	/// <seealso cref="rorAccountAging"/>
	/// <seealso cref="rohAccountAging"/>
	/// <seealso cref="aoAccountReport"/>
	public class roAccountAging : roBase<aoAccountReport>
	{ 

		public const int REPORT_ID = 101104021; // Report ID for account aging report.

		public readonly rohAccountAging HEAD;

		private datAccountAging mData;
		private List<rorAccountAging> mDataset;

		#region Helper properties

		/// <summary>
		/// Gets the report name.
		/// </summary>
		public static string REPORT_NAME { get { return ResArText.Text("REP_ACCAGING"); } }
		/// <summary>
		/// Gets the report name which describes the account cycles.
		/// </summary>
		public static string REPORT_INCLUDE { get { return ResArText.Text("REP_ACCAGING_INC"); } }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="roAccountAging"/> class.
		/// </summary>
		/// <param name="ctx">The business context.</param>  
		public roAccountAging(IBusinessContext ctx)
            : base(ctx)
        {
			this.HEAD = new rohAccountAging(this);
			this.mData = new datAccountAging();
			// The default closing date comes from the billing settings applied to today, not from
			// today itself.
			this.mData.ClosingDate = HEAD.CH.Settings.AccountBilling.CalcClosingDate(DateTime.Today, false);
			this.mDataset = null;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Identification number of the report (101104021).
		/// </summary>
		public override int ID { get { return roAccountAging.REPORT_ID; } }

		/// <summary>
		/// The title from the resource file.
		/// </summary>
		public override string Title { get { return APP.Resources.AppResource.AR_ACC_AGING; } }

		/// <summary>
		/// Returns the table view definition of the report object.
		/// </summary>
		/// <returns>A new instance of the <see cref="rrTableView"/> class.</returns>
		protected override rrTableView GetTableView()
        {
			return new rrTableView(tsAccount.Build(base.Context));
		} 

		/// <summary>  
		/// Returns the report definition.
		/// </summary>
		/// <returns>A new instance of the <see cref="ReportDescriptor"/> class.</returns>
		public override ReportDescriptor GetReport()
        {
			return ResArReport.Get(roAccountAging.REPORT_ID);
		} 

		/// <summary>
		/// Returns the generated dataset (retrieved records).
		/// </summary>
		public override object Dataset { get { return this.mDataset; } } 

		/// <summary>
		/// Returns the header record.
		/// </summary>
		public override object Header { get { return this.HEAD; } } 

		/// <summary>  
		/// Generates the report dataset.
		/// </summary>
		/// <returns>True if the report generated sucessfully.</returns>
		public override bool Generate()
        {

			// Cleared first, so an empty run never leaves the previous dataset in place.
			this.mDataset = null;

			List<rorAccountAging> dataset = new List<rorAccountAging>();
			
			Dictionary<int, recAccountAging> dataAging = new Dictionary<int, recAccountAging>();
			
			roaAccountAging obj = null;
			
			bool isDatabaseBound = APP.Core.Shared.AppSettings.Database.DatabaseType == APP.Core.Shared.Contracts.DatabaseType.SqlClient;

			#region Select data from database.

			// Only a SqlClient database narrows the query to the configured store.
			if (isDatabaseBound)
				base.TableView.Query.Parameter = string.Format("StoreID:{0}", APP.Core.Shared.ApplicationSession.Configuration.StoreID);
			
			// The non-null param "A" routes aoAccountReport.Select to the aging branch, which
			// returns roaAccountAging.
			obj = (roaAccountAging)base.BaseSelect(base.TableView.Query, this.mData, null, "A");
			
			if (obj != null && obj.Account != null)
            {
				if (obj.Aging != null)
                {
					// Aging rows are keyed by account ID. A duplicate ID keeps the last row.
					foreach (recAccountAging p in obj.Aging)
						dataAging[p.ID] = p;
				}
			}

			#endregion

			#region Aggregate report record
			
			if (obj != null && obj.Account != null)
            {

				foreach (dorAccountBase dor in obj.Account)
                {

					// An account without an aging row gets null, which leaves all four due periods
					// at zero.
					dataAging.TryGetValue(dor.ID, out var age); rorAccountAging rec = new rorAccountAging(this.HEAD, dor, age);

					// The Include filter is checked per account.
					bool includeRecord =
						this.Include == AccountAgingInclude.Overdue ?
							rec.HasBalanceDue :
						this.Include == AccountAgingInclude.Balance ?
							(rec.HasBalance || rec.HasBalanceDue) : true;
					
					if (includeRecord)
						dataset.Add(rec);
				}
			}

			#endregion

			// An empty result leaves Dataset null, so Generate returns false rather than exposing
			// an empty list.
			if (dataset.Count > 0)
				this.mDataset = dataset;

			return this.mDataset != null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the closing date (period).
		/// </summary>
		public DateTime ClosingDate
        {
			get { return this.mData.ClosingDate; }
			set { this.mData.ClosingDate = value; }
		}

		/// <summary>
		/// Gets or sets the account aging filter report (Overdue, Balance).
		/// </summary>
		public AccountAgingInclude Include
        {
			get { return this.mData.Include; }
			set { this.mData.Include = value; }
		}

		#endregion

	}

}
