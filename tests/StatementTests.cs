/*
 * Drives the billing-cycle close and statement printing end to end. Tests create accounts with the
 * STD finance charge, post journal entries around a fixed closing date, and run
 * paCloseBillingCycle. They then read back accounts, statements, ledger entries and generated
 * statement reports. The constructor sets up the shared journal and the finance charge before any
 * test runs, and every account made by the Account helper refers to that charge by its code.
 * Posting, due and closing dates are all offsets from one constant, so each expected overdue
 * period follows from the day counts in the test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class StatementTests : IDisposable
	{
		/// <summary>
		/// Every posting and closing date in these tests is an offset from this last day of a
		/// month.
		/// </summary>
		private static readonly DateTime Closing = new DateTime(2026, 10, 31);
		private readonly TestDatabase db = new TestDatabase();
		private readonly boAccountJournal journal;
		private readonly int charge;

		public StatementTests()
		{
			// One journal serves the whole test, and Post calls Init on it for each new entry.
			this.journal = new boAccountJournal(this.db.Context, 1);
			// Finance charge of 18 % a year with a minimum of 2, which every account made below
			// uses through the code STD.
			borFinanceCharge fc = new boFinanceChargeList(this.db.Context).Init();
			fc.Code = "STD"; fc.AnnualInterestRate = 18; fc.MinimumCharge = 2m;
			fc.Update();
			this.charge = fc.ID;
		}

		public void Dispose() { this.db.Dispose(); }

		private SqlDatabaseScope Scope { get { return this.db.Context.Database.DefaultScope; } }

		/// <summary>
		/// Creates an account with a 5000 credit limit; e-mail delivery also needs an address,
		/// which is built from the account number.
		/// </summary>
		private int Account(string number, StatementDeliveryMethod delivery = StatementDeliveryMethod.Mail)
		{
			borAccountEdit a = new boAccount(this.db.Context).Init();
			a.Number = number;
			a.FinChargeCode = "STD";
			a.CreditLimit = 5000m;
			a.StatementDelivery = delivery;
			if (delivery == StatementDeliveryMethod.EMail) a.StatementAddress = number + "@example.com";
			a.Update();
			return a.ID;
		}

		/// <summary>
		/// Positive amounts post as invoices and all others as standard entries; a document ID,
		/// when given, is written into the ledger row by SQL after posting, so statements can link
		/// the entry to a sales transaction.
		/// </summary>
		private int Post(int account, decimal amount, DateTime posted, DateTime due, int document = 0)
		{
			borAccountJournal j = this.journal.Init();
			j.CustomerID = account;
			j.LedgerType = amount > 0 ? AccountLedgerType.Invoice : AccountLedgerType.Standard;
			j.PostingDate = posted;
			j.Amount = amount;
			j.DueDate = due;
			int id = j.Post();
			if (document != 0)
				this.Scope.Execute("UPDATE AR_LedgerEntry SET DocumentID = @d WHERE ID = @id", new SqlParamValue("@d", document), new SqlParamValue("@id", id));
			return id;
		}

		/// <summary>
		/// Runs one close for the date with a reference of FC plus the month's short name and
		/// returns the counts from Post; when no worker is passed, one that reports progress and
		/// supports cancelling is made.
		/// </summary>
		private Tuple<int, int> Close(DateTime date, BackgroundWorker worker = null)
		{
			paCloseBillingCycle close = new paCloseBillingCycle(this.db.Context);
			close.Init();
			close.ClosingDate = date;
			close.Reference = "FC " + date.ToString("MMM");
			return close.Post(worker ?? new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true });
		}

		[Fact]
		public void CloseBillingCycleWritesStatementsAndFinanceCharges()
		{
			int due = this.Account("F1");
			int quiet = this.Account("F2");
			this.Post(due, 1000m, Closing.AddDays(-45), Closing.AddDays(-30));
			this.Post(due, 200m, Closing.AddDays(-3), Closing.AddDays(27));
			List<int> progress = new List<int>();
			BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
			worker.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);

			// Two accounts are processed and one statement is written, since the quiet account has
			// no entries; the last progress report is 100.
			Assert.Equal(Tuple.Create(2, 1), this.Close(Closing, worker));
			Assert.Equal(100, progress.Last());
			dorAccount account = new doAccount().Get(this.Scope, due);
			// The charge is 1000 × 18 % × 31 / 365 = 15.287, rounded to 15.29, and the closing
			// balance is 1000 + 200 + 15.29 = 1215.29; the 200 is not yet due and takes no charge.
			Assert.Equal(new object[] { Closing, 1215.29m, 1 }, new object[] { account.ClosingDate, account.ClosingBalance, account.LastStatement });
			// The account without entries gets no statement, so its last statement number stays 0.
			Assert.Equal(0, new doAccount().Get(this.Scope, quiet).LastStatement);

			// 1000 overdue 31 days at 18 % a year
			boAccountStatementList list = new boAccountStatementList(this.db.Context);
			list.View.BaseFilter = ParamEncoder.EncodeKey(due);
			list.Load(0);
			borAccountStatement statement = list.Single();
			// A first statement has no print count and no previous date.
			Assert.Equal(new object[] { 1, Closing, 1215.29m, 15.29m, null, null }, new object[] { statement.Number, statement.ClosingDate, statement.ClosingBalance,
				statement.FinChargeAmount, statement.PrintCount, statement.PreviousDate });
			borAccountLedger fc = new boAccountLedger(this.db.Context).Get(statement.FinChargeID.Value);
			// The finance charge is itself a ledger entry: its DocumentID points at the statement
			// and its reference is the one given to the close.
			Assert.Equal(new object[] { AccountLedgerType.FinanceCharge, statement.ID, "FC Oct" }, new object[] { fc.LedgerType, fc.DocumentID, fc.Reference });

			// the next close takes the period after this one; the minimum charge applies
			this.Post(due, -1200m, Closing.AddDays(5), Closing.AddDays(5));
			this.Post(due, 10m, Closing.AddDays(6), Closing.AddDays(7));
			// On the small balance left after the payment, the test expects the second statement
			// to take the minimum charge of 2.
			Assert.Equal(Tuple.Create(2, 1), this.Close(Closing.AddDays(30)));
			// the stored closing balance takes its finance charge in, as the next previous balance does
			Assert.Equal(1215.29m, this.Recent(due).PreviousBalance);
			Assert.Equal(new object[] { 2, 2m, Closing }, new object[] { new doAccount().Get(this.Scope, due).LastStatement,
				new doAccountStatement().Get(this.Scope, due).FinChargeAmount, new doAccountStatement().Get(this.Scope, due).PreviousDate });
			// A posting dated before the latest closing date is refused once that later close
			// exists.
			Assert.Throws<ValidationException>(() => this.Post(due, 5m, Closing.AddDays(20), Closing.AddDays(20)));
		}

		private rorStatementBase Recent(int account)
		{
			// Generates the most recent statement of one account; Single throws unless exactly one
			// report comes back.
			return ((List<rorStatementBase>)((IStatementGenerator)new roStatementBase(this.db.Context)).Generate(new datPrintStatement { Mode = StatementPrintMode.RecentStatement }, account)).Single();
		}

		[Fact]
		public void ClosingDayPaymentIsOnTheNextStatement()
		{
			int a = this.Account("C2");
			this.Post(a, 52m, Closing.AddDays(-5), Closing.AddDays(20));
			this.Close(Closing);
			// The payment is dated on the closing day itself, yet the test expects it on the
			// following statement and not on the one just closed.
			this.Post(a, -52m, Closing, Closing);
			this.Close(Closing.AddDays(30));
			rorStatementBase next = this.Recent(a);
			// No finance charge is added because the invoice was due after the first closing and
			// was paid before its due date, so the previous balance stays 52.
			Assert.Equal(new object[] { 52m, true, 0m }, new object[] { next.PreviousBalance, next.Ledger.Cast<rorStatementBaseLedger>().Any(l => l.Amount == -52m), next.ClosingBalance });
		}

		[Fact]
		public void CancelledCloseLeavesNothing()
		{
			int a = this.Account("X1");
			this.Post(a, 100m, Closing.AddDays(-50), Closing.AddDays(-40));
			BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
			// Cancellation is requested before Post starts, so the close stops and returns null.
			worker.CancelAsync();
			Assert.Null(this.Close(Closing, worker));
			// Nothing is kept: there are no statements and no audit rows, the only ledger entry is
			// the one posted above, and the account's closing date is still null.
			Assert.Equal(new object[] { 0L, 0L, 1L, null }, new[] { this.Scope.ExecuteScalar("SELECT COUNT(*) FROM AR_Statement"),
				this.Scope.ExecuteScalar("SELECT COUNT(*) FROM AR_AuditEntry WHERE TransactionID = 0 AND StoreID = 0"),
				this.Scope.ExecuteScalar("SELECT COUNT(*) FROM AR_LedgerEntry"), this.Scope.ExecuteScalar("SELECT ClosingDate FROM AR_Account") });
		}

		[Fact]
		public void StatementIsBuiltInEachMode()
		{
			int a = this.Account("G1");
			this.Scope.Execute("INSERT INTO Item (ID, ItemLookupCode, Description) VALUES (5, 'SKU5', 'Widget')");
			// Transaction 71 holds item 5, so the ledger entry given document 71 below can list
			// its sold items.
			this.Scope.Execute("INSERT INTO TransactionEntry (TransactionNumber, ItemID, Quantity, Price, SalesTax) VALUES (71, 5, 2, 50, 8)");
			this.Post(a, 100m, Closing.AddDays(-70), Closing.AddDays(-65), 71);
			this.Post(a, 40m, Closing.AddDays(-10), Closing.AddDays(20));
			// The first close is on the last day of the previous month; 100 at 18 % for about a
			// month comes to under 2, so the minimum applies and the balance becomes 102.
			this.Close(Closing.AddDays(-31));
			this.Close(Closing);
			boStatementParam notices = new boStatementParam(this.db.Context);
			notices.Load();
			notices.DunningNotice3 = "Sixty days and more overdue";
			notices.Save();

			roStatementBase generator = new roStatementBase(this.db.Context);
			// Builds one report per print request; the null-conditional lets a request that
			// matches no statement yield null.
			Func<datPrintStatement, rorStatementBase> make = p => ((List<rorStatementBase>)((IStatementGenerator)generator).Generate(p, a))?.Single();
			rorStatementBase recent = make(new datPrintStatement { Mode = StatementPrintMode.RecentStatement });
			// the previous balance takes the first charge (minimum 2), the closing balance the second too
			Assert.Equal(new object[] { 2, Closing.AddDays(-30), Closing, 102m, 144m },
				new object[] { recent.Number, recent.StartingDate, recent.ClosingDate, recent.PreviousBalance, recent.ClosingBalance });
			Assert.Equal(new[] { 40m }, recent.Ledger.Cast<rorStatementBaseLedger>().Where(l => l.LedgerType == AccountLedgerType.Invoice).Select(l => l.Amount));
			// The 100 falls in the oldest aging bucket, which selects dunning notice 3; everything
			// past the current bucket adds up to the 102 carried from the first statement.
			Assert.Equal(new object[] { 100m, 102m, "Sixty days and more overdue", "G1" },
				new object[] { recent.BalanceDuePeriod3, recent.BalanceDue - recent.BalanceDuePeriod1, recent.DunningNotice, recent.Account.Number });
			// The overdue extension keeps the entry linked to document 71 together with its item
			// rows.
			rorStatementBaseLedgerOverDue old = recent.OverDueExt.Cast<rorStatementBaseLedgerOverDue>().Single(o => o.DocumentID == 71);
			Assert.Equal("SKU5", old.Items.Cast<recStatementItem>().Single().ItemLookupCode);

			// Single picks a statement by number, while BeyondDue and Range pick by closing date;
			// DateRange instead gathers the ledger entries posted inside the window.
			Assert.Equal(1, make(new datPrintStatement { Mode = StatementPrintMode.Single, Number = 1 }).Number);
			Assert.Equal(2, make(new datPrintStatement { Mode = StatementPrintMode.BeyondDue, ClosingDate = Closing }).Number);
			Assert.Equal(1, make(new datPrintStatement { Mode = StatementPrintMode.Range, StartingDate = null, ClosingDate = Closing.AddDays(-31) }).Number);
			// The window from 75 to 60 days before the closing holds only the 100 posted 70 days
			// before.
			rorStatementBase range = make(new datPrintStatement { Mode = StatementPrintMode.DateRange, StartingDate = Closing.AddDays(-75), ClosingDate = Closing.AddDays(-60) });
			Assert.Equal(new[] { 100m }, range.Ledger.Cast<rorStatementBaseLedger>().Select(l => l.Amount));
			Assert.Equal("Widget", range.Ledger.Cast<rorStatementBaseLedger>().Single().Items.Cast<recStatementItem>().Single().Description);
			// A number with no statement gives null rather than an exception.
			Assert.Null(make(new datPrintStatement { Mode = StatementPrintMode.Single, Number = 9 }));
		}

		[Fact]
		public void SelectStatementsToPrintAndMarkThem()
		{
			int mail = this.Account("P1");
			int email = this.Account("P2", StatementDeliveryMethod.EMail);
			this.Post(mail, 10m, Closing.AddDays(-5), Closing.AddDays(10));
			this.Post(email, 20m, Closing.AddDays(-5), Closing.AddDays(10));
			this.Close(Closing);

			paPrintStatement print = new paPrintStatement(this.db.Context);
			print.Init();
			// A new print request defaults to printed delivery and fails validation until a
			// closing date is set.
			Assert.Equal(StatementDeliveryMethod.ToPrint, print.DeliveryMethod);
			Assert.Throws<ValidationException>(() => print.Validate());
			print.ClosingDate = Closing;
			// A print count of 0 selects statements not yet printed, and only the mail account is
			// due for printing.
			print.PrintCount = 0;
			recAccountStatement only = print.GetStatements().Single();
			Assert.Equal(mail, only.AccountID);
			print.MarkStatement(only);
			// Marking raises the print count, so the statement no longer counts as unprinted.
			Assert.Empty(print.GetStatements());
			// Clearing the count removes that filter, and switching to e-mail delivery selects the
			// other account.
			print.PrintCount = null;
			print.DeliveryMethod = StatementDeliveryMethod.ToEMail;
			Assert.Equal(email, print.GetStatements().Single().AccountID);

			boAccountStatementList list = new boAccountStatementList(this.db.Context);
			list.View.BaseFilter = ParamEncoder.EncodeKey(mail);
			list.Load(0);
			// Initialising from an account and one statement switches to Single mode on that
			// statement's number; the print count of 1 shows that the earlier mark was stored.
			print.Init(new boAccount(this.db.Context).Get(mail, borAccountViewMode.Base), list.Single());
			Assert.Equal(new object[] { StatementPrintMode.Single, 1, 1 }, new object[] { print.StatementMode, print.StatementNumber, list.Single().PrintCount });
			print.Validate();
		}
	}
}
