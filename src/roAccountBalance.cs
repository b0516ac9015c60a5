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
	/// Represents the account report that shows the account balance.
	/// </summary>
	/// <seealso cref="rorAccountBase"/>
	/// <seealso cref="rorAccountBalance"/>
	/// <seealso cref="rohAccountBalance"/>
	/// <seealso cref="aoAccountReport"/>
	public class roAccountBalance : roBase<aoAccountReport>
	{ 

		public const int REPORT_ID = 101104020; // Report ID for account balance report.

		public readonly rohAccountBalance HEAD;

		private datAccountBalance mData;
		private List<rorAccountBalance> mDataset;

		/// <summary>
		/// REPORT_INCLUDE supplies the option text that the header shows for the AllAccounts
		/// filter.
		/// </summary>
		public static string REPORT_NAME { get { return ResArText.Text("REP_ACCBALANCE"); } } 
		public static string REPORT_INCLUDE { get { return ResArText.Text("REP_ACCBALANCE_INC"); } } 

		/// <summary>
		/// Initializes a new instance of the <see cref="roAccountBalance"/> class.
		/// </summary>
		/// <param name="ctx">The business context.</param>  
		public roAccountBalance(IBusinessContext ctx)
            : base(ctx)
        {
			this.HEAD = new rohAccountBalance(this);
			this.mData = new datAccountBalance();
			// The dataset stays null until Generate finds at least one account.
			this.mDataset = null;
		}

		/// <summary>
		/// Identification number of the report (101104020).
		/// </summary>
		public override int ID { get { return roAccountBalance.REPORT_ID; } }

		/// <summary>
		/// The title from the resource file.
		/// </summary>
		public override string Title { get { return APP.Resources.AppResource.AR_REPORT_ACC_BAL; } }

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
			return ResArReport.Get(roAccountBalance.REPORT_ID);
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

			List<rorAccountBalance> dataset = new List<rorAccountBalance>();
			
			List<MELDADEX.AR.DB.dorAccountBase> data = null;
			
			bool isDatabaseBound = APP.Core.Shared.AppSettings.Database.DatabaseType == APP.Core.Shared.Contracts.DatabaseType.SqlClient;

			#region Select data from database.

			// Only a SqlClient database narrows the query to the configured store.
			if (isDatabaseBound)
				base.TableView.Query.Parameter = string.Format("StoreID:{0}", APP.Core.Shared.ApplicationSession.Configuration.StoreID);
			
			// A null param routes aoAccountReport.Select to the balance branch, which returns
			// List<dorAccountBase>. The cast relies on that.
			data = (List<MELDADEX.AR.DB.dorAccountBase>)base.BaseSelect(base.TableView.Query, this.mData, null, null);
			
			if (data != null)
            {
				// One record per account, in the order of the select.
				foreach (MELDADEX.AR.DB.dorAccountBase dor in data)
					dataset.Add(new rorAccountBalance(this.HEAD, dor));
			}

			#endregion

			// An empty result leaves Dataset null, so Generate returns false.
			if (dataset.Count > 0)
				this.mDataset = dataset;
			
			return (this.mDataset != null);
		}

		/// <summary>
		/// Gets or sets a value that indicates to include all account statuses.
		/// </summary>
		public bool AllAccounts
        {
			// False keeps only accounts with a non-zero balance. True keeps all listed accounts.
			get { return this.mData.AllAccounts; }
			set { this.mData.AllAccounts = value; }
		} 

	}

}
