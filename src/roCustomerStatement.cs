/*
 * Builds the customer statement report. A serializable parameter object carries the date range and
 * the customer filter into the query. Generate turns the query result into one row per customer,
 * each with its ledger entries attached. Dataset stays null until a Generate call selects at least
 * one row.
 */
namespace MELDADEX.RMS.AR.BO
{
	using System;
	using System.Collections.Generic;
	using MELDADEX.APP.BO;
	using MELDADEX.APP.Common;
	using MELDADEX.APP.DB;
	using MELDADEX.APP.Resources;
	using MELDADEX.AR.Common;
	using MELDADEX.AR.DB;

	[Serializable]
	public class datCustomerStatement
	{
		public DateTime? StartingDate { get; set; }
		public DateTime? ClosingDate { get; set; }
		public bool AllCustomers { get; set; }

		public datCustomerStatement()
		{ }
	}

	public class roCustomerStatement : roBase<aoCustomerStatement>
	{
		public const int REPORT_ID = 101104010;

		static public string REPORT_NAME
		{
			get { return ResArText.Text("REP_CUSTSTATEMENT"); }
		}

		public readonly rohCustomerStatement HEAD;
		private datCustomerStatement _data;
		private List<rorCustomerStatement> _dataset;

		public roCustomerStatement(IBusinessContext ctx)
			: base(ctx)
		{
			HEAD = new rohCustomerStatement(this);
			_data = new datCustomerStatement();
			_data.StartingDate = null;
			// The closing date defaults to the one the account billing settings compute for today,
			// and the starting date is left open.
			_data.ClosingDate = (HEAD.CH.Settings.AccountBilling).CalcClosingDate(DateTime.Today, false);

			_dataset = null;
		}

		public override int ID
		{
			get { return REPORT_ID; }
		}

		public override string Title
		{
			get { return AppResource.RPT_CUST_STATEMENT; }
		}

		protected override rrTableView GetTableView()
		{
			return new rrTableView(tsAccount.Build(Context));
		}

		public override ReportDescriptor GetReport()
		{
			return ResArReport.Get(REPORT_ID);
		}

		public override string[] SortOrderList
		{
			get { return new string[] { ResArText.Text("REP_CUSTSTATEMENT_S1"), ResArText.Text("REP_CUSTSTATEMENT_S2") }; }
		}

		public override object Dataset
		{
			get { return _dataset; }
		}

		public override object Header
		{
			get { return HEAD; }
		}

		public override bool Generate()
		{
			var entryList = new List<rorCustomerStatement>();
			var select = new List<rorCustomerStatement>();

			var cust = new Dictionary<int, rorCustomerStatement>();

			_dataset = null;

			var result = (roaCustomerStatement)BaseSelect(TableView.Query, _data, null, SortOrder.ToString());
			if ((result != null) && (result.Customer != null))
			{
				rorCustomerStatement rec = null;

				foreach (var customer in result.Customer)
				{
					entryList.Add(rec = new rorCustomerStatement(HEAD, customer));
					cust[rec.ID] = rec;
				}

				if (result.Ledger != null)
				{
					foreach (var ledgerEntry in result.Ledger)
					{
						// The previous row is reused while consecutive ledger entries belong to
						// the same customer. Otherwise the dictionary lookup sets rec, which
						// becomes null for an unknown customer, so that customer's entries are
						// dropped.
						if ((rec == null) || (rec.ID != ledgerEntry.CustomerID)) cust.TryGetValue(ledgerEntry.CustomerID, out rec);

						if (rec != null) rec.Add(new rorStatementBaseEntry(HEAD, ledgerEntry));
					}
				}

				foreach (var entry in entryList)
				{
					// With AllCustomers set, a customer is kept if it has entries or a non-zero
					// balance; without it, only customers with entries are kept. For example, a
					// customer with no entries and a balance of 120 appears only with
					// AllCustomers.
					if (AllCustomers ? entry.HasEnryList || entry.HasBalance : entry.HasEnryList) select.Add(entry);
				}
			}

			// An empty selection leaves Dataset null, so Generate returns false.
			if (select.Count > 0) _dataset = select;

			return _dataset != null;
		}

		public DateTime? StartingDate
		{
			get { return _data.StartingDate; }
			set { _data.StartingDate = value; }
		}

		public DateTime? ClosingDate
		{
			get { return _data.ClosingDate; }
			set { _data.ClosingDate = value; }
		}

		public bool AllCustomers
		{
			get { return _data.AllCustomers; }
			set { _data.AllCustomers = value; }
		}
	}
}
