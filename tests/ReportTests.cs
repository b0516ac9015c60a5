/*
 * Generates the account aging, account balance and customer statement reports over invoices posted
 * through a shared account journal. Each worked number is traced against the report rows. Dates
 * are offsets from a fixed closing date or from today. Account creates an individual account with
 * a credit limit, and Charge posts an invoice, so every balance comes from real journal postings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class ReportTests : IDisposable
	{
		private static readonly DateTime Closing = new DateTime(2026, 11, 30);
		private readonly TestDatabase db = new TestDatabase();
		private readonly boAccountJournal journal;

		public ReportTests()
		{
			this.journal = new boAccountJournal(this.db.Context, 1);
		}

		public void Dispose() { this.db.Dispose(); }

		/// <summary>
		/// Credit limit defaults to 500, which the available-credit checks subtract from.
		/// </summary>
		private int Account(string number, string last, decimal limit = 500m)
		{
			borAccountEdit a = new boAccount(this.db.Context).Init();
			a.Number = number;
			a.Type = AccountType.Individual;
			a.SetName(null, "Pat", null, last, null);
			a.CreditLimit = limit;
			a.Update();
			return a.ID;
		}

		private void Charge(int account, decimal amount, DateTime posted, DateTime due)
		{
			borAccountJournal j = this.journal.Init();
			j.CustomerID = account;
			j.LedgerType = AccountLedgerType.Invoice;
			j.PostingDate = posted;
			j.Amount = amount;
			j.DueDate = due;
			j.Post();
		}

		[Fact]
		public void AccountAging()
		{
			int a = this.Account("A1", "Able");
			int b = this.Account("A2", "Baker");
			this.Account("A3", "Clean");
			this.Charge(a, 100m, Closing.AddDays(-20), Closing.AddDays(-10));
			this.Charge(a, 50m, Closing.AddDays(-60), Closing.AddDays(-45));
			this.Charge(a, 30m, Closing.AddDays(-150), Closing.AddDays(-100));
			this.Charge(a, 25m, Closing.AddDays(-5), Closing.AddDays(20));
			this.Charge(b, 20m, Closing.AddDays(-5), Closing.AddDays(5));

			roAccountAging report = new roAccountAging(this.db.Context);
			report.ClosingDate = Closing;
			report.Include = AccountAgingInclude.All;
			Assert.True(report.Generate());
			List<rorAccountAging> rows = (List<rorAccountAging>)report.Dataset;
			Assert.Equal(new[] { "A1", "A2", "A3" }, rows.Select(r => r.Number));
			rorAccountAging able = rows[0];
			// For A1, 100+50+30+25=205 in total. 180 is past due and 25 is not. The charges
			// overdue by 10, 45 and 100 days land in periods 1, 2 and 4, leaving period 3 at 0.
			// Available credit is 500-205=295.
			Assert.Equal(new[] { 205m, 180m, 25m, 100m, 50m, 0m, 30m, 295m },
				new[] { able.Balance, able.BalanceDue, able.BalanceNotDue, able.BalanceDuePeriod1, able.BalanceDuePeriod2, able.BalanceDuePeriod3, able.BalanceDuePeriod4, able.AvailableCredit });
			Assert.Equal("Pat Able", able.Name);
			// The header holds the include choice as text and the closing date, and the report ID
			// is compared with a fixed value.
			Assert.Equal(new object[] { "All accounts", Closing, 101104021 }, new object[] { ((rohAccountAging)report.Header).Include, ((rohAccountAging)report.Header).ClosingDate, report.GetReport().ID });

			report.Include = AccountAgingInclude.Overdue;
			report.Generate();
			// Overdue drops A2, whose only charge is not yet due. Balance keeps A2 and drops A3,
			// which has no postings.
			Assert.Equal(new[] { "A1" }, ((List<rorAccountAging>)report.Dataset).Select(r => r.Number));
			report.Include = AccountAgingInclude.Balance;
			report.Generate();
			Assert.Equal(new[] { "A1", "A2" }, ((List<rorAccountAging>)report.Dataset).Select(r => r.Number));
		}

		[Fact]
		public void AgingAtAPastDateCountsOnlyWhatWasPostedByThen()
		{
			DateTime then = DateTime.Today.AddDays(-40);
			int a = this.Account("P1", "Past");
			this.Charge(a, 150m, then.AddDays(-20), then.AddDays(-10));
			// This charge is posted after the closing date, so it is left out and only 150
			// remains, all of it due.
			this.Charge(a, 125m, DateTime.Today, then);
			roAccountAging report = new roAccountAging(this.db.Context);
			report.ClosingDate = then;
			report.Generate();
			rorAccountAging row = ((List<rorAccountAging>)report.Dataset).Single();
			Assert.Equal(new[] { 150m, 150m, 0m }, new[] { row.Balance, row.BalanceDue, row.BalanceNotDue });
		}

		[Fact]
		public void AgingAtAPastDateCountsWhatWasPaidLaterAsDue()
		{
			DateTime then = DateTime.Today.AddDays(-40);
			int a = this.Account("P2", "Paid");
			this.Charge(a, 80m, then.AddDays(-6), then.AddDays(-2));
			borAccountJournal pay = this.journal.Init();
			pay.CustomerID = a;
			pay.LedgerType = AccountLedgerType.Standard;
			pay.PostingDate = then.AddDays(4);
			pay.Amount = -80m;
			pay.Post();
			roAccountAging report = new roAccountAging(this.db.Context);
			report.ClosingDate = then;
			report.Generate();
			rorAccountAging row = ((List<rorAccountAging>)report.Dataset).Single();
			// The payment is posted four days after closing, so at the closing date the 80 is
			// still owed and counts in period 1, two days overdue.
			Assert.Equal(new[] { 80m, 80m, 0m }, new[] { row.Balance, row.BalanceDuePeriod1, row.BalanceNotDue });
		}

		[Fact]
		public void AccountBalance()
		{
			int a = this.Account("B1", "Owes");
			this.Account("B2", "Square");
			this.Charge(a, 120m, DateTime.Today, DateTime.Today);
			roAccountBalance report = new roAccountBalance(this.db.Context);
			Assert.True(report.Generate());
			rorAccountBalance row = ((List<rorAccountBalance>)report.Dataset).Single();
			// Available credit is 500-120=380. Without AllAccounts, B2 is left out because it has
			// no balance, and the header's Include stays null.
			Assert.Equal(new object[] { "B1", true, 120m, 500m, 380m }, new object[] { row.Number, row.HasBalance, row.Balance, row.CreditLimit, row.AvailableCredit });
			Assert.Null(((rohAccountBalance)report.Header).Include);

			report.AllAccounts = true;
			report.Generate();
			Assert.Equal(new[] { "B1", "B2" }, ((List<rorAccountBalance>)report.Dataset).Select(r => r.Number).OrderBy(n => n));
			Assert.Equal("All accounts", ((rohAccountBalance)report.Header).Include);
		}

		[Fact]
		public void ReportsNarrowToTheSessionStore()
		{
			int here = this.Account("S1", "Here");
			int there = this.Account("S2", "There");
			this.Charge(here, 10m, DateTime.Today, DateTime.Today);
			this.Charge(there, 10m, DateTime.Today, DateTime.Today);
			// Moves the second account to another store by raw SQL.
			this.db.Context.Database.DefaultScope.Execute("UPDATE AR_Account SET StoreID = 2 WHERE ID = @id", new SqlParamValue("@id", there));
			roAccountBalance report = new roAccountBalance(this.db.Context);
			report.Generate();
			Assert.Equal(2, ((List<rorAccountBalance>)report.Dataset).Count);
			// The default database type keeps both accounts. After switching to SqlClient, only
			// the account still in the session's store is returned.
			AppSettings.Database.DatabaseType = DatabaseType.SqlClient;
			report = new roAccountBalance(this.db.Context);
			report.Generate();
			Assert.Equal("S1", ((List<rorAccountBalance>)report.Dataset).Single().Number);
		}

		[Fact]
		public void CustomerStatementReport()
		{
			int a = this.Account("C1", "Zed");
			int b = this.Account("C2", "Young");
			int c = this.Account("C3", "Xavier");
			this.Charge(a, 40m, Closing.AddDays(-40), Closing.AddDays(-40));
			// Of the three charges, only the 60 is posted within the window. The 40 is earlier but
			// still counts in the balance, and the 70 falls after closing.
			this.Charge(a, 60m, Closing.AddDays(-10), Closing.AddDays(20));
			this.Charge(a, 70m, Closing.AddDays(2), Closing.AddDays(30));
			this.Charge(b, 15m, Closing.AddDays(-90), Closing.AddDays(-60));

			roCustomerStatement report = new roCustomerStatement(this.db.Context);
			report.StartingDate = Closing.AddDays(-30);
			report.ClosingDate = Closing;
			Assert.True(report.Generate());
			rorCustomerStatement row = ((List<rorCustomerStatement>)report.Dataset).Single();
			// The balance is 40+60=100, and the available credit is 500-100=400. C2 is left out
			// because nothing was posted for it in the window.
			Assert.Equal(new object[] { "C1", 100m, 400m }, new object[] { row.Number, row.Balance, row.AvailableCredit });
			Assert.Equal(new[] { 60m }, row.Ledger.Cast<rorStatementBaseEntry>().Select(e => e.Amount));

			report.AllCustomers = true;
			report.SortOrder = 1;
			report.Generate();
			// With all customers and sort order 1, C2 comes before C1, the reverse of number
			// order. C3 still does not appear.
			Assert.Equal(new[] { "C2", "C1" }, ((List<rorCustomerStatement>)report.Dataset).Select(r => r.Number));

			report.StartingDate = Closing.AddDays(1);
			report.ClosingDate = Closing.AddDays(1);
			report.AllCustomers = false;
			// The window from the day after closing holds no postings, so Generate returns false
			// and leaves Dataset null.
			Assert.False(report.Generate());
			Assert.Null(report.Dataset);
		}
	}
}
