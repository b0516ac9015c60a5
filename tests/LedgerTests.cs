/*
 * Tests the receivable ledger: posting journal lines, applying payments to charges automatically
 * or by hand, payment schedules, holds, unapply and undo, closing dates, credit limits, and
 * posting from point-of-sale transactions. A boAccountJournal hands out journal lines through
 * Init, Apply, Unapply and Undo. A line is filled, and Post writes its ledger entries and returns
 * the main entry's ID, which boAccountLedger reads back. Account balances are checked after each
 * step to see how posting, application and reversal move them.
 */
using System;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class LedgerTests : IDisposable
	{
		private readonly TestDatabase db = new TestDatabase();
		private readonly boAccountJournal journal;
		private readonly boAccountLedger ledger;

		public LedgerTests()
		{
			this.journal = new boAccountJournal(this.db.Context, 1);
			this.ledger = new boAccountLedger(this.db.Context);
		}

		public void Dispose() { this.db.Dispose(); }

		/// <summary>
		/// With the default App method, payments are applied to open charges as they are posted.
		/// Billing 0 leaves the account without a billing account.
		/// </summary>
		private int Account(string number, decimal creditLimit = 1000m, AccountApplicationMethod method = AccountApplicationMethod.App, int billing = 0)
		{
			borAccountEdit a = new boAccount(this.db.Context).Init();
			a.Number = number;
			a.CreditLimit = creditLimit;
			a.ApplicationMethod = method;
			a.BillingAccount = billing;
			a.Update();
			return a.ID;
		}

		/// <summary>
		/// Fills and posts one journal line and returns the entry ID. A null date keeps the line's
		/// own default posting date.
		/// </summary>
		private int Post(int customer, AccountLedgerType type, decimal amount, DateTime? date = null, string reference = null)
		{
			borAccountJournal j = this.journal.Init();
			j.CustomerID = customer;
			j.LedgerType = type;
			if (date.HasValue) j.PostingDate = date.Value;
			j.Amount = amount;
			j.Reference = reference;
			return j.Post();
		}

		/// <summary>
		/// Builds an unposted line, so that a test can open its application list before posting.
		/// Negative amounts are payments.
		/// </summary>
		private borAccountJournal Payment(int customer, decimal amount)
		{
			borAccountJournal j = this.journal.Init();
			j.CustomerID = customer;
			j.LedgerType = AccountLedgerType.Standard;
			j.Amount = amount;
			return j;
		}

		/// <summary>
		/// Reads the account's running balance from the Base view.
		/// </summary>
		private decimal? Balance(int account) { return new boAccount(this.db.Context).Get(account, borAccountViewMode.Base).Balance; }

		[Fact]
		public void PostChargeAndPaymentAppliesAutomatically()
		{
			int acct = this.Account("J1");
			int invoice = this.Post(acct, AccountLedgerType.Invoice, 100m, reference: "INV1");
			borAccountLedger inv = this.ledger.Get(invoice);
			// A new invoice is open with its whole amount as balance, and its CustomerCode is the
			// account number.
			Assert.Equal(new object[] { 100m, 100m, true, "INV1", "J1" }, new object[] { inv.Amount, inv.Balance, inv.Open, inv.Reference, inv.CustomerCode });

			// The payment of 60 is applied at once: the invoice keeps 100 - 60 = 40, the payment
			// closes, and the account owes 40. The later payment of 40 then closes the invoice.
			int payment = this.Post(acct, AccountLedgerType.Standard, -60m);
			Assert.Equal(40m, this.ledger.Get(invoice).Balance);
			Assert.False(this.ledger.Get(payment).Open);
			Assert.Equal(40m, this.Balance(acct));

			this.Post(acct, AccountLedgerType.Standard, -40m);
			Assert.False(this.ledger.Get(invoice).Open);
			Assert.Equal(0m, this.Balance(acct));
		}

		private int Reason(string code, ReasonCodeTypeEnum type)
		{
			borReasonCode r = new boReasonCodeList(this.db.Context).Init();
			r.Code = code; r.Type = type;
			r.Update();
			return r.ID;
		}

		private int ApplicationDetail(int entry)
		{
			// Picks an application detail of the entry that has not been reversed yet
			// (UnapplyEntryID 0), so that Unapply can be tried on it.
			return this.ledger.Edit(entry).Details.First(d => d.DetailType == AccountLedgerDetailType.Application && d.UnapplyEntryID == 0).ID;
		}

		[Fact]
		public void PaymentScheduleMakesOneEntryPerPayment()
		{
			int acct = this.Account("S1");
			borAccountJournal j = this.journal.Init();
			j.CustomerID = acct;
			j.LedgerType = AccountLedgerType.Invoice;
			j.Amount = 300m;
			// GetPayment returns the line's payment schedule; its lines become separate entries.
			bocAccountJournalPayment schedule = j.GetPayment();
			borAccountJournalPayment first = schedule.Add();
			first.Amount = 100m; first.DueDate = DateTime.Today.AddDays(30);
			borAccountJournalPayment second = schedule.Add();
			second.Amount = 250m;
			// A schedule line is capped at what is left: after 100 of 300, asking for 250 gives
			// 200. AmountToPay stays the total 300.
			Assert.Equal(new[] { 200m, 300m }, new[] { second.Amount, schedule.AmountToPay });
			second.Amount = 120m; second.DueDate = DateTime.Today.AddDays(60);
			// Posting makes one open entry per scheduled line (100 and 120) and leaves 300 - 100 -
			// 120 = 80 on the main entry.
			int main = j.Post();

			boAccountJournalApplication open = new boAccountJournalApplication(this.db.Context);
			borAccountJournal pay = this.Payment(acct, -1m);
			open.Open(pay.GetApplication());
			Assert.Equal(new[] { 80m, 100m, 120m }, open.OrderBy(r => r.DueDate).Select(r => r.Balance));
			Assert.Equal(DateTime.Today.AddDays(60), open.Max(r => r.DueDate));
			Assert.Equal(80m, this.ledger.Get(main).Balance);
			// Splitting into a schedule does not change what is owed: the account balance is still
			// 300.
			Assert.Equal(300m, this.Balance(acct));
		}

		[Fact]
		public void ManualApplicationAppliesThePickedAmounts()
		{
			int acct = this.Account("M1", method: AccountApplicationMethod.Manual);
			int a = this.Post(acct, AccountLedgerType.Invoice, 50m);
			int b = this.Post(acct, AccountLedgerType.Invoice, 70m);

			borAccountJournal pay = this.Payment(acct, -80m);
			boAccountJournalApplication picker = new boAccountJournalApplication(this.db.Context);
			picker.Open(pay.GetApplication());
			// Clear removes every pick, so only the picks below are applied.
			picker.Clear();
			picker.Single(r => r.ID == b).AmountToApply = 30m;
			// Apply on a applies its whole balance, 50. Together with 30 on b this uses the full
			// 80, leaving Balance 0.
			picker.Single(r => r.ID == a).Apply = true;
			Assert.Equal(0m, picker.Balance);
			int payment = pay.Post();

			// After posting, a is paid off, b has 70 - 30 = 40 left, and the payment is fully
			// used.
			Assert.Equal(new[] { 0m, 40m, 0m }, new[] { this.ledger.Get(a).Balance, this.ledger.Get(b).Balance, this.ledger.Get(payment).Balance });
			boAccountLedgerApplication applications = new boAccountLedgerApplication(this.db.Context);
			applications.Open(payment);
			applications.Load(0);
			// The payment's application list holds both charges, each pointing back to the payment
			// as LedgerEntryID.
			Assert.Equal(new[] { a, b }, applications.Select(r => r.ID).OrderBy(x => x));
			Assert.All(applications, r => Assert.Equal(payment, r.LedgerEntryID));
		}

		[Fact]
		public void ReopenedPickListKeepsAPartPick()
		{
			int acct = this.Account("M2", method: AccountApplicationMethod.Manual);
			int a = this.Post(acct, AccountLedgerType.Invoice, 40m);
			int b = this.Post(acct, AccountLedgerType.Invoice, 50m);
			int fee = this.Post(acct, AccountLedgerType.Fee, 5m, DateTime.Today.AddDays(1));
			borAccountJournal pay = this.Payment(acct, -60m);
			boAccountJournalApplication picker = new boAccountJournalApplication(this.db.Context);
			picker.Open(pay.GetApplication());
			picker.Clear();
			// a fee posted after the journal date may be picked, and cleared again
			borAccountJournalApplication late = picker.Single(r => r.ID == fee);
			late.Apply = true;
			late.AmountToApply = null;
			// Clearing AmountToApply to null turns Apply off as well.
			Assert.False(late.Apply);
			picker.Single(r => r.ID == a).AmountToApply = 25m;
			picker.Open(pay.GetApplication());
			// Reopening the list for the same payment keeps the part pick of 25 on a and gives b
			// the rest of the 60, which is 35.
			Assert.Equal(new decimal?[] { 25m, 35m }, new[] { a, b }.Select(id => picker.Single(r => r.ID == id).AmountToApply));
		}

		[Fact]
		public void ApplyLaterUnapplyAndUndo()
		{
			int acct = this.Account("U1");
			int hold = this.Reason("DISPUTE", ReasonCodeTypeEnum.Hold);
			int unapply = this.Reason("WRONG", ReasonCodeTypeEnum.Unapply);
			int undo = this.Reason("ERROR", ReasonCodeTypeEnum.Undo);
			borAccountJournal j = this.journal.Init();
			j.CustomerID = acct;
			j.LedgerType = AccountLedgerType.Invoice;
			j.Amount = 90m;
			// The hold reason stops the automatic method from applying the later payment, so both
			// entries stay at 90 and -90, and a direct Apply is refused.
			j.HoldReasonCode = "DISPUTE";
			int invoice = j.Post();
			int payment = this.Post(acct, AccountLedgerType.Standard, -90m);
			Assert.Equal(new[] { 90m, -90m }, new[] { this.ledger.Get(invoice).Balance, this.ledger.Get(payment).Balance });
			Assert.Throws<ValidationException>(() => this.journal.Apply(invoice).Post());

			// the hold is lifted on the ledger entry, then the entry is applied
			borAccountLedgerEdit edit = this.ledger.Edit(invoice, borAccountLedgerEditMode.Full);
			edit.HoldReasonID = 0;
			edit.Comment = "agreed";
			edit.Update();
			this.journal.Apply(invoice).Post();
			Assert.False(this.ledger.Get(invoice).Open);
			Assert.Equal("agreed", this.ledger.Edit(invoice).Comment);
			// After the invoice is closed by the application, its comment can no longer be
			// changed.
			Assert.Throws<ValidationException>(() => this.ledger.Edit(invoice).Comment = "closed now");

			// unapply reopens both entries
			borAccountJournal u = this.journal.Unapply(this.ApplicationDetail(payment));
			u.UndoReasonID = unapply;
			u.Post();
			Assert.Equal(new[] { 90m, -90m }, new[] { this.ledger.Get(invoice).Balance, this.ledger.Get(payment).Balance });
			Assert.True(this.ledger.Get(invoice).Open);
			// The payment's first application detail is now reversed, so Unapply returns null
			// instead of a new line.
			Assert.Null(this.journal.Unapply(this.ledger.Edit(payment).Details.First(d => d.DetailType == AccountLedgerDetailType.Application).ID));

			// undo zeroes the entry once
			borAccountJournal r = this.journal.Undo(invoice);
			// Undo is refused at Post until it has a reason of type Undo.
			Assert.Throws<ValidationException>(() => r.Post());
			r.UndoReasonID = undo;
			r.Post();
			borAccountLedger undone = this.ledger.Get(invoice);
			// Undo sets the balance to 0 but keeps Amount at 90, closes the entry and stores the
			// reason. A second Undo is refused at once.
			Assert.Equal(new object[] { 0m, 90m, false, undo }, new object[] { undone.Balance, undone.Amount, undone.Open, undone.UndoReasonID });
			Assert.Throws<ValidationException>(() => this.journal.Undo(invoice));
			// The account now owes -90: the undone invoice counts 0, while the unapplied payment
			// still counts -90.
			Assert.Equal(-90m, this.Balance(acct));
		}

		[Fact]
		public void LedgerViewEditAndResync()
		{
			int acct = this.Account("V1");
			this.Reason("HOLD", ReasonCodeTypeEnum.Hold);
			this.Reason("ADJ", ReasonCodeTypeEnum.Adjustment);
			int entry = this.Post(acct, AccountLedgerType.Invoice, 25m, reference: "R1");
			// A posted invoice has a single detail, of type Invoice.
			Assert.Equal(AccountLedgerDetailType.Invoice, this.ledger.GetDetail(this.ledger.Edit(entry).Details.Single().ID).DetailType);
			Assert.Null(this.ledger.Get(999));

			borAccountLedgerEdit edit = borAccountLedgerEdit.Edit(this.db.Context, entry);
			// The HoldReasonCode setter accepts only codes of type Hold, so ADJ is refused.
			Assert.Throws<ValidationException>(() => edit.HoldReasonCode = "ADJ");
			edit.HoldReasonCode = "HOLD";
			edit.Update();
			Assert.Equal("HOLD", this.ledger.Edit(entry, borAccountLedgerEditMode.Full).HoldReasonCode);
			this.db.Context.Database.DefaultScope.Execute("UPDATE AR_LedgerEntry SET Comment = 'x' WHERE ID = @id", new SqlParamValue("@id", entry));
			// Resync picks up the comment changed by SQL. Posting has also set the account's
			// LastActivity.
			Assert.True(edit.Resync());
			Assert.Equal("x", edit.Comment);
			Assert.NotNull(new boAccount(this.db.Context).Get(acct, borAccountViewMode.Base).LastActivity);
		}

		[Fact]
		public void PostingBeforeTheClosingDateIsRefused()
		{
			int acct = this.Account("D1");
			this.db.Context.Database.DefaultScope.Execute("UPDATE AR_Account SET ClosingDate = @d WHERE ID = @id",
				new SqlParamValue("@d", DateTime.Today.AddDays(-10)), new SqlParamValue("@id", acct));
			borAccountJournal j = this.journal.Init();
			j.CustomerID = acct;
			j.LedgerType = AccountLedgerType.Invoice;
			j.Amount = 10m;
			j.PostingDate = DateTime.Today.AddDays(-20);
			// ErrorPostingDate flags a date before the account's ClosingDate as soon as it is set,
			// and Post refuses the line. A posting on the closing date itself is accepted and
			// stored at noon.
			Assert.True(j.ErrorPostingDate);
			Assert.Throws<ValidationException>(() => j.Post());
			Assert.Equal(DateTime.Today.AddDays(-10).AddHours(12), this.ledger.Get(this.Post(acct, AccountLedgerType.Invoice, 5m, DateTime.Today.AddDays(-10))).PostingDate);
		}

		[Fact]
		public void CreditLimitNeedsTheRightToExceed()
		{
			int acct = this.Account("L1", 100m);
			this.Post(acct, AccountLedgerType.Invoice, 80m);
			// This context has every right except 20.20. With 80 of the 100 limit used, 30 more
			// goes over it: the flag is raised and Post is refused. 20 only reaches the limit, so
			// it posts. The default context then posts 30 over the limit, leaving 130.
			using (BusinessContext clerk = this.db.NewContext(UserAccess.AllRights.Where(r => r != "20.20").ToArray()))
			{
				borAccountJournal j = new boAccountJournal(clerk).Init();
				j.CustomerID = acct;
				j.LedgerType = AccountLedgerType.Invoice;
				j.Amount = 30m;
				Assert.True(j.ErrorAccountAvailableCredit);
				Assert.False(j.ErrorAccountStatus);
				Assert.Throws<UnauthorizedAccessException>(() => j.Post());
				j.Amount = 20m;
				j.Post();
			}
			this.Post(acct, AccountLedgerType.Invoice, 30m);
			Assert.Equal(130m, this.Balance(acct));
		}

		[Fact]
		public void PosBatchPostsEveryLineAndMarksTheTransaction()
		{
			int parent = this.Account("B1");
			int other = this.Account("B2");
			SqlDatabaseScope scope = this.db.Context.Database.DefaultScope;
			scope.Execute("INSERT INTO Customer (ID, AccountNumber, LastName) VALUES (31, 'C31', 'Buyer')");
			// Customer 31 is linked to B1, so ResolveCustomer finds B1 as the transaction's
			// account.
			scope.Execute("INSERT INTO AR_AccountLink (AccountID, LinkID, Type) VALUES (@a, '31', 1)", new SqlParamValue("@a", parent));
			scope.Execute("INSERT INTO [Transaction] (TransactionNumber, ReceiptNumber) VALUES (501, 'R-501')");
			scope.Execute("INSERT INTO [Order] (ID, ReceiptNumber) VALUES (12, 'R-900')");

			boAccountTransaction tran = new boAccountTransaction(this.db.Context, 1);
			tran.Init(31, DateTime.Today, false, 80m, 80m, 0);
			Assert.True(tran.ResolveCustomer());
			Assert.Equal(parent, tran.ArAccount.ID);
			boAccountJournalBatch batch = new boAccountJournalBatch(tran);
			// Create(false) makes the main line for the resolved account, and Create(true) makes a
			// split line that is pointed at another account here. The main line is then given what
			// is left, 80 - 30 = 50.
			batch.BOR = batch.Create(false);
			borAccountJournal split = batch.Create(true);
			split.CustomerID = other;
			split.Amount = 30m;
			batch.Add(split);
			batch.BOR.Balance = batch.Balance;
			Assert.Equal(50m, batch.Balance);
			// One entry is posted per line under transaction 501 and document 7, and the
			// transaction is marked PostedToAR.
			batch.Post(501, AccountDocumentType.Invoice, 7, "R-501");

			Assert.Equal(new decimal?[] { 50m, 30m }, new[] { this.Balance(parent), this.Balance(other) });
			Assert.Equal(1L, scope.ExecuteScalar("SELECT PostedToAR FROM [Transaction] WHERE TransactionNumber = 501"));
			Assert.Equal(2L, scope.ExecuteScalar("SELECT COUNT(*) FROM AR_LedgerEntry WHERE TransactionID = 501 AND DocumentID = 7"));
			// A transaction's receipt number gives its number 501. An order's receipt gives the
			// order ID negated, -12, or positive when asked with "O".
			Assert.Equal(new object[] { 501, -12, 12 }, new[] { this.db.Context.Proxy.Get(this.db.Context, typeof(aoTransaction), "R-501", null),
				this.db.Context.Proxy.Get(this.db.Context, typeof(aoTransaction), "R-900", null), this.db.Context.Proxy.Get(this.db.Context, typeof(aoTransaction), "R-900", "O") });

			// a batch with a failing line leaves nothing behind
			boAccountJournalBatch bad = new boAccountJournalBatch(tran);
			bad.BOR = bad.Create(false);
			borAccountJournal ghost = bad.Create(true);
			ghost.CustomerID = other;
			ghost.Amount = 10m;
			bad.Add(ghost);
			// The split line's account is deleted before posting. Its line then fails, and the
			// count check shows that the valid main line was not written either.
			scope.Execute("DELETE FROM AR_Account WHERE ID = @id", new SqlParamValue("@id", other));
			Assert.Throws<ValidationException>(() => bad.Post(0, AccountDocumentType.Invoice, 8, "R-502"));
			Assert.Equal(0L, scope.ExecuteScalar("SELECT COUNT(*) FROM AR_LedgerEntry WHERE DocumentID = 8"));
		}

		[Fact]
		public void PosSalePostsAnInvoiceAndAReturnACreditMemo()
		{
			int acct = this.Account("B3");
			SqlDatabaseScope scope = this.db.Context.Database.DefaultScope;
			scope.Execute("INSERT INTO Customer (ID, AccountNumber) VALUES (33, 'C33')");
			scope.Execute("INSERT INTO AR_AccountLink (AccountID, LinkID, Type) VALUES (@a, '33', 1)", new SqlParamValue("@a", acct));
			foreach (decimal amount in new[] { 80m, -20m })
			{
				boAccountTransaction tran = new boAccountTransaction(this.db.Context, 1);
				tran.Init(33, DateTime.Today, false, amount, amount, 0);
				tran.ResolveCustomer();
				boAccountJournalBatch batch = new boAccountJournalBatch(tran);
				batch.BOR = batch.Create(false);
				batch.BOR.Balance = batch.Balance;
				batch.Post(0, AccountDocumentType.Invoice, 9, null);
			}
			// Through the same path, the sale of 80 is stored as ledger type 0 and the return of
			// -20 as type 1, although both are posted with document type Invoice.
			Assert.Equal(new object[] { 0L, 1L }, new[] { scope.ExecuteScalar("SELECT LedgerType FROM AR_LedgerEntry WHERE Amount > 0"), scope.ExecuteScalar("SELECT LedgerType FROM AR_LedgerEntry WHERE Amount < 0") });
		}

		[Fact]
		public void TransactionPostUpdatesTheHostCustomer()
		{
			SqlDatabaseScope scope = this.db.Context.Database.DefaultScope;
			scope.Execute("INSERT INTO Customer (ID, Balance) VALUES (40, 100)");
			scope.Execute("INSERT INTO Payment (ID, CustomerID, Amount) VALUES (9, 40, 60)");
			scope.Execute("INSERT INTO AccountReceivable (ID, CustomerID, Balance) VALUES (3, 40, 60)");
			dorTransaction t = new dorTransaction { DocumentType = TransactionDocType.Invoice, CustomerID = 40, Balance = -60m, PostingDate = DateTime.Today, ReceivableID = 3, DocumentID = 9 };
			this.db.Context.Proxy.Post(this.db.Context, typeof(aoTransaction), t, null, null);
			// The post takes 60 off the host customer's balance (100 to 40), removes payment 9 and
			// stores one AR_Transaction row.
			Assert.Equal(new object[] { 40L, 0L, 1L }, new[] { scope.ExecuteScalar("SELECT Balance FROM Customer WHERE ID = 40"),
				scope.ExecuteScalar("SELECT COUNT(*) FROM Payment"), scope.ExecuteScalar("SELECT COUNT(*) FROM AR_Transaction") });

			// With DescriptorRms Number set to 2, the same kind of post removes the receivable row
			// and marks payment 10 as PostedToAR instead of deleting it.
			scope.Execute("UPDATE DescriptorRms SET Number = 2; INSERT INTO Payment (ID, CustomerID, Amount) VALUES (10, 40, 5)");
			using (BusinessContext old = this.db.NewContext(UserAccess.AllRights))
				old.Proxy.Post(old, typeof(aoTransaction), new dorTransaction { CustomerID = 40, Balance = -5m, PostingDate = DateTime.Today, ReceivableID = 3, DocumentID = 10 }, null, null);
			Assert.Equal(new object[] { 0L, 1L }, new[] { scope.ExecuteScalar("SELECT COUNT(*) FROM AccountReceivable"), scope.ExecuteScalar("SELECT PostedToAR FROM Payment WHERE ID = 10") });
		}
	}
}
