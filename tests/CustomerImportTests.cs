/*
 * Tests importing store customers into receivable accounts. Prepare fills a boRmsCustImport with
 * one row per customer, each with an action (link to a matching account, or create one) that a
 * test can inspect or change. Commit then carries out the rows, reports progress through the
 * BackgroundWorker, removes the rows it finishes and returns how many it did. The constructor
 * seeds customer 1 with a balance of 25.5 and no company, and customer 2 with a company and no
 * balance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class CustomerImportTests : IDisposable
	{
		private readonly TestDatabase db = new TestDatabase();
		/// <summary>
		/// Commit reports through this worker, and a pending cancel request stops it, so both
		/// features must be on.
		/// </summary>
		private readonly BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
		private readonly List<int> progress = new List<int>();

		public CustomerImportTests()
		{
			// Collects every reported percentage so that tests can check the last one is 100.
			this.worker.ProgressChanged += (s, e) => this.progress.Add(e.ProgressPercentage);
			this.Sql("INSERT INTO Customer (ID, AccountNumber, FirstName, LastName, Company, City, Balance) VALUES "
				+ "(1, 'R1', 'Homer', 'Simpson', NULL, 'Springfield', 25.5), (2, 'R2', 'Ned', 'Flanders', 'Leftorium', 'Springfield', 0)");
		}

		public void Dispose() { this.db.Dispose(); }

		private void Sql(string sql, params SqlParamValue[] ps) { this.db.Context.Database.DefaultScope.Execute(sql, ps); }

		private object Value(string sql) { return this.db.Context.Database.DefaultScope.ExecuteScalar(sql); }

		private int Account(string number, string last = null, string company = null)
		{
			borAccountEdit a = new boAccount(this.db.Context).Init();
			a.Number = number;
			a.SetName(null, null, null, last, null);
			a.Company = company;
			a.Update();
			return a.ID;
		}

		private void Configure(bool useRmsNumber, int customField)
		{
			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			cfg.UseRmsNumber = useRmsNumber;
			cfg.CustomField = customField;
			cfg.Save();
		}

		private boRmsCustImport Prepare(bool balance, bool useRmsNumber = true)
		{
			boRmsCustImport bo = new boRmsCustImport(this.db.Context);
			bodRmsCustImport p = bo.Init();
			p.ImportBalance = balance;
			p.UseRmsNumber = useRmsNumber;
			p.Reference = "OPENING";
			// Reference becomes the ledger reference of any opening balances posted.
			bo.Prepare(p, new rrTableQuery(bo.Table), this.worker);
			return bo;
		}

		[Fact]
		public void ImportLinksTheMatchedCustomerAndCreatesAnAccountForTheNewOne()
		{
			this.Configure(true, 2);
			int r1 = this.Account("R1");
			boRmsCustImport bo = this.Prepare(false);
			// Customer 1's number R1 matches the saved account, so that row is linked. Customer 2
			// has no match and gets Create with AccountID 0.
			Assert.Equal(new object[] { RmsCustImportAction.Link, r1, RmsCustImportAction.Create, 0 },
				new object[] { bo[0].Action, bo[0].AccountID, bo[1].Action, bo[1].AccountID });

			// Both rows are done, so the row list is empty and progress ends at 100.
			Assert.Equal(2, bo.Commit(this.worker));
			Assert.Equal(0, bo.Count);
			Assert.Equal(100, this.progress.Last());
			boAccount accounts = new boAccount(this.db.Context);
			borAccount ned = accounts.GetFor(AccountLinkType.Customer, 2, borAccountViewMode.Base);
			// The account created for customer 2 takes its number R2 because UseRmsNumber is on,
			// and it is a business named after its company. CustomField 2 writes each account code
			// into the customer's CustomText2.
			Assert.Equal(new object[] { r1, "R2", "Leftorium", AccountType.Business, 2L },
				new object[] { accounts.GetFor(AccountLinkType.Customer, 1, borAccountViewMode.Base).ID, ned.Number, ned.Name, ned.Type, this.Value("SELECT COUNT(*) FROM AR_Account") });
			Assert.Equal("R1,R2", this.Value("SELECT group_concat(CustomText2) FROM (SELECT CustomText2 FROM Customer ORDER BY ID)"));
		}

		[Fact]
		public void ImportedCustomersAreIndividualsOrBusinessesNamedAfterThemOrTheirCompany()
		{
			this.Prepare(false).Commit(this.worker);
			boAccount accounts = new boAccount(this.db.Context);
			borAccount homer = accounts.GetFor(AccountLinkType.Customer, 1, borAccountViewMode.Base);
			borAccount ned = accounts.GetFor(AccountLinkType.Customer, 2, borAccountViewMode.Base);
			// Without a company, the account is an individual named by first and last name. With a
			// company, it is a business named after that company.
			Assert.Equal(new object[] { AccountType.Individual, "Homer Simpson", AccountType.Business, "Leftorium" },
				new object[] { homer.Type, homer.Name, ned.Type, ned.Name });
		}

		[Fact]
		public void BalanceImportPostsTheOpeningBalanceAndClosesTheStoreBalance()
		{
			this.Sql("UPDATE DescriptorRms SET Number = 2");
			this.Sql("INSERT INTO AccountReceivable (ID, CustomerID, StoreID, Balance) VALUES (5, 1, 1, 25.5)");
			int r1 = this.Account("R1");
			this.Sql("INSERT INTO AR_AccountLink (AccountID, LinkID, Type) VALUES (@id, '1', 1)", new SqlParamValue("@id", r1));
			boRmsCustImport bo = this.Prepare(true);
			// With balance import on, only customer 1, which has a balance, is listed, together
			// with its linked account and the amount 25.5.
			Assert.Equal(new object[] { 1, 1, r1, "R1", 25.5m }, new object[] { bo.Count, bo[0].ID, bo[0].AccountID, bo[0].AccountCode, bo[0].AccountBalance });

			// Commit posts 25.5 as an entry with the OPENING reference. It zeroes both the store
			// customer balance and the receivable row, and records a history row of -25.5 with the
			// reference as comment and type 1.
			Assert.Equal(1, bo.Commit(this.worker));
			Assert.Equal(25.5m, new boAccount(this.db.Context).Get(r1, borAccountViewMode.Base).Balance);
			Assert.Equal("OPENING", this.Value("SELECT Reference FROM AR_LedgerEntry WHERE CustomerID = " + r1));
			Assert.Equal(0L, this.Value("SELECT Balance FROM Customer WHERE ID = 1"));
			Assert.Equal(0L, this.Value("SELECT Balance FROM AccountReceivable WHERE ID = 5"));
			Assert.Equal("-25.5 OPENING 1", this.Value("SELECT Amount || ' ' || Comment || ' ' || HistoryType FROM AccountReceivableHistory WHERE AccountReceivableID = 5"));
		}

		[Fact]
		public void UnknownAccountCodeIsClearedAndTheRowIsMatchedByCodeOrName()
		{
			// With UseRmsNumber off, CustomText3 is read as the proposed account code.
			this.Configure(false, 3);
			int x1 = this.Account("X1", "Flanders", "Leftorium");
			this.Sql("INSERT INTO Customer (ID, AccountNumber, LastName, CustomText3) VALUES (3, 'R3', 'Szyslak', 'X1')");
			this.Sql("UPDATE Customer SET CustomText3 = 'NOPE' WHERE ID = 1");
			boRmsCustImport bo = this.Prepare(false, false);
			// 'NOPE' names no account, so customer 1's code is cleared and it gets Create.
			// Customer 2 matches X1 by last name and company, and customer 3 names X1 in
			// CustomText3.
			Assert.Equal(new object[] { "", RmsCustImportAction.Create, x1, RmsCustImportAction.Link, x1, RmsCustImportAction.Link },
				new object[] { bo[0].AccountCode, bo[0].Action, bo[1].AccountID, bo[1].Action, bo[2].AccountID, bo[2].Action });
		}

		[Fact]
		public void FailingRowStopsTheCommitAndNamesItsID()
		{
			this.Sql("INSERT INTO Customer (ID, AccountNumber, LastName) VALUES (3, 'R3', 'Szyslak')");
			boRmsCustImport bo = this.Prepare(false);
			// Link is forced on customer 2, which has no account.
			bo[1].Action = RmsCustImportAction.Link;
			Assert.Throws<ValidationException>(() => bo.Commit(this.worker));
			// Row 0 is committed before the failure, so its account remains and two rows are left.
			// ErrorID names customer 2.
			Assert.Equal(new object[] { 2, 2, 1L }, new object[] { bo.ErrorID, bo.Count, this.Value("SELECT COUNT(*) FROM AR_Account") });

			this.worker.CancelAsync();
			// With cancellation pending, Commit does nothing, returns 0 and leaves both rows in
			// place.
			Assert.Equal(0, bo.Commit(this.worker));
			Assert.Equal(2, bo.Count);
		}
	}
}
