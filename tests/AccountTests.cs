/*
 * Tests receivable accounts on their own: numbering from series, group defaults, editing, copying,
 * deleting, billing accounts, lookups, searching and user rights. An account is started with
 * boAccount.Init, Edit or Copy, changed on the returned borAccountEdit and saved with Update. Most
 * rules raise a ValidationException at Update, but some property setters refuse a value at once.
 * Groups, managers, payment terms and finance charges are made through their list classes, and
 * rights are checked through contexts built with chosen right codes.
 */
using System;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class AccountTests : IDisposable
	{
		private readonly TestDatabase db = new TestDatabase();
		private readonly boAccount accounts;

		public AccountTests()
		{
			this.accounts = new boAccount(this.db.Context);
			// Series 1 has prefix A, next number 1 and 3 digits, so it yields A001, then A002.
			// Series 2 has prefix V, starts at 50 and has 0 digits, so it yields V50 without
			// padding.
			this.Sql("INSERT INTO NumberSeries (Code, Name, Prefix, NextNumber, Digits) VALUES ('AR', 'Accounts', 'A', 1, 3), ('VIP', 'VIP accounts', 'V', 50, 0)");
		}

		public void Dispose() { this.db.Dispose(); }

		private void Sql(string sql, params SqlParamValue[] ps) { this.db.Context.Database.DefaultScope.Execute(sql, ps); }

		/// <summary>
		/// Saves an individual account with first name Pat and the given last name. A null or empty
		/// number is filled from the configured series, and billing 0 leaves the account without a
		/// billing account.
		/// </summary>
		private borAccountEdit Make(string number, string last, int billing = 0, string company = null)
		{
			borAccountEdit a = this.accounts.Init();
			a.Type = AccountType.Individual;
			a.SetName(null, "Pat", null, last, null);
			a.Company = company;
			a.Number = number;
			a.BillingAccount = billing;
			a.Update();
			return a;
		}

		/// <summary>
		/// Sets the configuration's default number series. Until a series is set, an account
		/// without a number cannot be saved.
		/// </summary>
		private void Settings(int series)
		{
			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			cfg.NumberSeries = series;
			cfg.Save();
		}

		[Fact]
		public void CreateAccountWithGroupDefaults()
		{
			int terms = Lookups.Terms(this.db.Context, "NET30");
			int charge = Lookups.Charge(this.db.Context, "STD");
			borAccountGroup g = new boAccountGroupList(this.db.Context).Init();
			// The group gives series 2, payment terms, a finance charge and a credit limit of 750,
			// which a new account in the group inherits.
			g.Code = "VIP"; g.NumberSeries = 2; g.PayTermsID = terms; g.FinChargeID = charge; g.CreditLimit = 750m;
			g.Update();
			borAccountManager m = new boAccountManagerList(this.db.Context).Init();
			m.Code = "JS"; m.SetName(null, "Jo", null, "Sales", null);
			m.Update();

			borAccountEdit a = this.accounts.Init();
			a.Type = AccountType.Business;
			a.Company = "Acme Ltd";
			a.SetName("Ms", "Ann", null, "Archer", null);
			a.AddressLine1 = "1 Main St"; a.AddressCity = "Springfield";
			// The group code is matched without regard to case: 'vip' selects group VIP.
			a.GroupCode = "vip";
			a.ManagerCode = "JS";
			a.StatementDelivery = StatementDeliveryMethod.EMail;
			a.StatementAddress = "ar@acme.example";
			a.Notes = "net terms";
			a.CustomText2 = "T2"; a.CustomNumber1 = 1.5; a.CustomDate3 = new DateTime(2026, 5, 1);
			a.Update();

			borAccount v = borAccount.Get(this.db.Context, a.ID, borAccountViewMode.Full);
			// The number V50 comes from the group's series. Name is the company because this is a
			// business, while FullName joins title, first and last name. Terms, charge and limit
			// come from the group, and DateOpened is today.
			Assert.Equal(new object[] { "V50", "Acme Ltd", "Ms Ann Archer", "Springfield", "NET30", "STD", 750m, m.ID, "ar@acme.example", "net terms", "T2", 1.5, new DateTime(2026, 5, 1), DateTime.Today, 1 },
				new object[] { v.Number, v.Name, v.FullName, v.AddressCity, a.PayTermsCode, a.FinChargeCode, v.CreditLimit, v.ManagerID,
					v.StatementAddress, v.Notes, v.CustomText2, v.CustomNumber1, v.CustomDate3, v.DateOpened, a.StoreID });
			// With the flag false, 'v5' finds V50 even though it differs in case and is only part
			// of the number. With the flag true, 'V5' finds nothing.
			Assert.Equal(v.ID, this.accounts.Get("v5", false, borAccountViewMode.Base).ID);
			Assert.Null(this.accounts.Get("V5", true, borAccountViewMode.Base));
			Assert.Null(this.accounts.Get(999, borAccountViewMode.Base));
			// A new account with no entries may report BalanceDue as null, so null is read as 0.
			Assert.Equal(0m, v.BalanceDue ?? 0m);
		}

		[Fact]
		public void NumberComesFromTheSeriesAndMustBeUnique()
		{
			borAccountEdit none = this.accounts.Init();
			none.SetName(null, "No", null, "Series", null);
			// With neither a number nor a configured series, Update is refused.
			Assert.Throws<ValidationException>(() => none.Update());

			this.Settings(1);
			// Empty and null numbers both take the next series number. A number that differs only
			// in case from a saved one counts as a duplicate.
			Assert.Equal("A001", this.Make("", "One").Number);
			Assert.Equal("A002", this.Make(null, "Two").Number);
			Assert.Throws<ValidationException>(() => this.Make("a001", "Three"));
		}

		[Fact]
		public void RefusedSaveLeavesTheEditAsItWas()
		{
			this.Settings(1);
			borAccountEdit closed = this.Make("P1", "Closed");
			closed.Status = AccountStatus.Closed;
			closed.Update();
			borAccountEdit a = this.accounts.Init();
			a.BillingAccount = closed.ID;
			// The save is refused because the chosen billing account is closed.
			Assert.Throws<ValidationException>(() => a.Update());
			// The refused save must not use up a series number: the number stays empty, and the
			// next two saves still get A001 and A002.
			Assert.True(String.IsNullOrEmpty(a.Number));
			a.BillingAccount = 0;
			a.Update();
			Assert.Equal(new[] { "A001", "A002" }, new[] { a.Number, this.Make(null, "Next").Number });
		}

		[Fact]
		public void EditCopyResyncAndDelete()
		{
			borAccountEdit a = this.Make("C1", "Cole");
			borAccountEdit edit = this.accounts.Edit(a.ID, borAccountEditMode.Full);
			edit.AddressCity = "Shelbyville";
			edit.CreditLimit = 100m;
			edit.Update();
			// The CreditLimit setter refuses a negative value at once, before any Update.
			Assert.Throws<ValidationException>(() => edit.CreditLimit = -1m);

			borAccountEdit copy = this.accounts.Copy(a.ID, borAccountEditMode.Base);
			// Copy returns an unsaved account with ID 0 and an empty number but with the saved
			// address, so it needs its own number before Update.
			Assert.Equal(new object[] { 0, "", "Shelbyville" }, new object[] { copy.ID, copy.Number, copy.AddressCity });
			copy.Number = "C2";
			copy.Update();

			borAccount view = this.accounts.Get(a.ID, borAccountViewMode.Base);
			this.Sql("UPDATE AR_Account SET Notes = 'changed' WHERE ID = @id", new SqlParamValue("@id", a.ID));
			// Resync rereads the row and returns true while the row exists. After Delete it
			// returns false.
			Assert.True(view.Resync());
			Assert.Equal("changed", view.Notes);

			edit = this.accounts.Edit(copy.ID, borAccountEditMode.Base);
			edit.Delete();
			Assert.Null(this.accounts.Get(copy.ID, borAccountViewMode.Base));
			Assert.False(edit.Resync());
		}

		[Fact]
		public void BillingAccountRules()
		{
			borAccountEdit parent = this.Make("P1", "Parent");
			borAccountEdit child = this.Make("K1", "Child", parent.ID);
			// Setting a billing account makes the account Subordinate, and the view shows the
			// payer's number as BillingAccountCode.
			Assert.Equal(AccountRole.Subordinate, child.Role);
			Assert.Equal("P1", this.accounts.Get(child.ID, borAccountViewMode.Base).BillingAccountCode);

			// Billing goes only one level deep, so a subordinate cannot bill others. An unknown ID
			// is refused too, and an account cannot bill itself, which the setter catches.
			Assert.Throws<ValidationException>(() => this.Make("K2", "Grandchild", child.ID));
			Assert.Throws<ValidationException>(() => this.Make("K3", "Nobody", 999));
			borAccountEdit self = this.accounts.Edit(parent.ID, borAccountEditMode.Base);
			Assert.Throws<ValidationException>(() => self.BillingAccount = parent.ID);

			// an account that bills others cannot be billed itself
			borAccountEdit other = this.Make("P2", "Other");
			borAccountEdit billsOthers = this.accounts.Edit(parent.ID, borAccountEditMode.Base);
			billsOthers.BillingAccount = other.ID;
			// Here the rule is caught only at Update, because parent already has a subordinate.
			Assert.Throws<ValidationException>(() => billsOthers.Update());

			// the billing account must be active and share the currency
			borAccountEdit closed = this.accounts.Edit(other.ID, borAccountEditMode.Base);
			closed.Status = AccountStatus.Closed;
			closed.Update();
			Assert.Throws<ValidationException>(() => this.Make("K4", "Late", other.ID));
			borAccountGroup euro = new boAccountGroupList(this.db.Context).Init();
			euro.Code = "EUR"; euro.CurrencyID = 2;
			euro.Update();
			borAccountEdit foreign = this.accounts.Init();
			foreign.Number = "K5"; foreign.GroupCode = "EUR";
			// The foreign account's currency comes from group EUR. The mismatch is caught in the
			// BillingAccount setter, before any Update.
			Assert.Throws<ValidationException>(() => foreign.BillingAccount = parent.ID);

			// an account that bills others cannot be deleted
			Assert.Throws<ValidationException>(() => this.accounts.Edit(parent.ID, borAccountEditMode.Base).Delete());
		}

		[Fact]
		public void DeleteIsRefusedWhileEntriesAreOpenOrUnclosed()
		{
			borAccountEdit a = this.Make("E1", "Entries");
			this.Sql("INSERT INTO AR_LedgerEntry (AccountID, CustomerID, PostingDate, DueDate, Amount, Balance, BalanceACY) VALUES (@id, @id, '2026-01-05', '2026-02-05', 10, 10, 10)",
				new SqlParamValue("@id", a.ID));
			// One open entry with balance 10 blocks Delete, and the Full view shows it as
			// BalanceDue.
			Assert.Throws<ValidationException>(() => this.accounts.Edit(a.ID, borAccountEditMode.Base).Delete());
			Assert.Equal(10m, this.accounts.Get(a.ID, borAccountViewMode.Full).BalanceDue);

			this.Sql("UPDATE AR_LedgerEntry SET ClosingDate = '2026-01-10', Balance = 0, BalanceACY = 0; UPDATE AR_Account SET LastActivity = '2026-01-10'");
			// Even with the entry closed and zeroed, Delete is still refused until the account's
			// own ClosingDate is set, here later than its LastActivity.
			Assert.Throws<ValidationException>(() => this.accounts.Edit(a.ID, borAccountEditMode.Base).Delete());
			this.Sql("UPDATE AR_Account SET ClosingDate = '2026-01-31'");
			this.accounts.Edit(a.ID, borAccountEditMode.Base).Delete();
		}

		[Fact]
		public void CopyRecordIntoNewAndExistingAccount()
		{
			borAccountGroup g = new boAccountGroupList(this.db.Context).Init();
			g.Code = "ADDIN";
			g.Update();
			recAccountUpdate rec = new recAccountUpdate { Number = "R1", Type = AccountType.Individual, FirstName = "Rae", LastName = "Reed",
				City = "Ogdenville", CustomText1 = "X", GroupID = g.ID };
			borAccountEdit a = this.accounts.Init();
			// CopyRecord fills a new edit from a recAccountUpdate, including the group by ID and a
			// custom text. Name is built from the first and last name.
			a.CopyRecord(rec);
			a.Update();
			borAccount v = this.accounts.Get(a.ID, borAccountViewMode.Base);
			Assert.Equal(new object[] { "R1", "Rae Reed", "Ogdenville", "X", g.ID }, new object[] { v.Number, v.Name, v.AddressCity, v.CustomText1, v.GroupID });

			borAccountEdit edit = this.accounts.Edit(a.ID, borAccountEditMode.Base);
			edit.Notes = "kept";
			rec.City = "Capital City";
			// Copying onto an existing account changes the city but keeps the Notes set on the
			// edit before the copy.
			edit.CopyRecord(rec);
			edit.Update();
			v = this.accounts.Get(a.ID, borAccountViewMode.Base);
			Assert.Equal(new object[] { "Capital City", "kept" }, new object[] { v.AddressCity, v.Notes });
		}

		[Fact]
		public void ListFindAndLink()
		{
			borAccountEdit a = this.Make("L1", "Lane", company: "Lane Co");
			borAccountEdit b = this.Make("L2", "Lane");
			// Moving account b to store 2 means a list built with store number 2 shows only b.
			this.Sql("UPDATE AR_Account SET StoreID = 2 WHERE ID = @id", new SqlParamValue("@id", b.ID));

			boAccountList all = new boAccountList(this.db.Context);
			all.Load(0);
			Assert.Equal(new[] { "L1", "L2" }, all.Select(r => r.Number));
			boAccountList store2 = new boAccountList(this.db.Context, 2);
			store2.Load(0);
			Assert.Equal("L2", store2.Single().Number);
			this.Sql("UPDATE AR_Account SET Name = 'Renamed' WHERE ID = @id", new SqlParamValue("@id", b.ID));
			// Rows of a loaded list can Resync and Delete on their own, without opening an edit.
			Assert.True(store2[0].Resync());
			Assert.Equal("Renamed", store2[0].Name);
			store2[0].Delete();
			Assert.Null(this.accounts.Get(b.ID, borAccountViewMode.Base));

			boAccountFind find = new boAccountFind(this.db.Context);
			// Find matches last name and company without regard to case, and returns null when
			// either differs.
			Assert.Equal(a.ID, find.Find("lane", "LANE CO").ID);
			Assert.Null(find.Find("Lane", "Other"));
			// Open with filter conditions loads the matching rows into the finder.
			find.Open(new[] { new rrFilterConditionSql("Number", rrFilterComparisionOperator.Equal, "L1") });
			Assert.Equal("Lane", find.Single().DetailName.Last);

			this.Sql("INSERT INTO AR_AccountLink (AccountID, LinkID, Type) VALUES (@id, '77', 1)", new SqlParamValue("@id", a.ID));
			Assert.Equal(a.ID, this.accounts.GetFor(AccountLinkType.Customer, 77, borAccountViewMode.Base).ID);
			// GetFor needs the stored link type: the same ID under type None finds nothing.
			Assert.Null(this.accounts.GetFor(AccountLinkType.None, 77, borAccountViewMode.Base));
		}

		[Fact]
		public void FindMatchesANullAndAnEmptyCompanyAlike()
		{
			borAccountEdit a = this.Make("C1", "Carter");
			borAccountEdit b = this.Make("C2", "Dunn", company: "");
			boAccountFind find = new boAccountFind(this.db.Context);
			// Account a has a null company and is found with "", while b has "" and is found with
			// null.
			Assert.Equal(new[] { a.ID, b.ID }, new[] { find.Find("Carter", "").ID, find.Find("Dunn", null).ID });
		}

		[Fact]
		public void GetForCustomerEncodesTheBillingAccount()
		{
			borAccountEdit parent = this.Make("G1", "Payer");
			borAccountEdit child = this.Make("G2", "Kid", parent.ID);
			this.Sql("INSERT INTO AR_AccountLink (AccountID, LinkID, Type) VALUES (@id, '5', 1)", new SqlParamValue("@id", child.ID));

			// GetFor(int) returns a serialized doaAccount in Base64. For a subordinate it carries
			// the billing account. For a customer without a link, the string starts with 'error'
			// instead of an exception being thrown.
			doaAccount doa = (doaAccount)ObjectEncoder.Deserialize(Convert.FromBase64String(this.accounts.GetFor(5)));
			Assert.Equal(new object[] { parent.ID, "G1", "Payer" }, new object[] { doa.REC.ID, doa.REC.Number, doa.REC.DetailName.Last });
			Assert.StartsWith("error", this.accounts.GetFor(6));
		}

		[Fact]
		public void CustomFieldsAndAuditEntry()
		{
			// Fifteen custom fields are expected, from CustomText1 at position 19 to CustomDate5
			// at 33. GetCustomFieldsItem gives three more, at 16, 17 and 18.
			rrCustomFieldDat[] fields = bomAccount.GetCustomFields(101100004);
			Assert.Equal(15, fields.Length);
			Assert.Equal(new object[] { "CustomText1", 19, "CustomDate5", 33 }, new object[] { fields[0].Name, fields[0].Position, fields[14].Name, fields[14].Position });
			Assert.Equal(new[] { 16, 17, 18 }, bomAccount.GetCustomFieldsItem().Select(f => f.Position));

			SqlDatabaseScope scope = this.db.Context.Database.DefaultScope;
			// Create writes an AR_AuditEntry row and returns its ID. Transaction 42 and store 3
			// come from the arguments, and user 7 from the context. Scalars come back as 64-bit
			// integers, hence the L suffixes.
			int id = AuditManager.Create(scope, this.db.Context, 42, 3);
			Assert.Equal(new object[] { 7L, 3L, 42L }, new object[] { scope.ExecuteScalar("SELECT UserID FROM AR_AuditEntry WHERE ID = @id", new SqlParamValue("@id", id)),
				scope.ExecuteScalar("SELECT StoreID FROM AR_AuditEntry WHERE ID = @id", new SqlParamValue("@id", id)),
				scope.ExecuteScalar("SELECT TransactionID FROM AR_AuditEntry WHERE ID = @id", new SqlParamValue("@id", id)) });
		}

		[Fact]
		public void LookupRowsInUseCannotBeDeleted()
		{
			int terms = Lookups.Terms(this.db.Context, "NET10");
			borAccountEdit a = this.accounts.Init();
			a.Number = "U1"; a.PayTermsCode = "NET10";
			a.Update();
			boPaymentTermsList list = new boPaymentTermsList(this.db.Context);
			// Payment terms that an account uses cannot be deleted.
			Assert.Throws<ValidationException>(() => list.Edit(terms, borPaymentTermEditMode.Base).Delete());
		}

		[Fact]
		public void UserWithoutRightsIsRefused()
		{
			// A context granted only right 50.00 cannot save a new account.
			using (BusinessContext viewer = this.db.NewContext("50.00"))
			{
				boAccount bo = new boAccount(viewer);
				borAccountEdit a = bo.Init();
				a.Number = "N1";
				Assert.Throws<UnauthorizedAccessException>(() => a.Update());
			}
		}

		[Fact]
		public void NewAccountsNeedTheAddRightAndEditsTheChangeRight()
		{
			// The default context can save accounts. The two narrow contexts show that adding an
			// account needs 10.02 and changing a saved one needs 10.03, both checked at Update.
			int id = this.Make("R1", "Rights").ID;
			using (BusinessContext adder = this.db.NewContext("10.02"))
			using (BusinessContext changer = this.db.NewContext("10.03"))
			{
				borAccountEdit a = new boAccount(changer).Init();
				a.Number = "R2";
				Assert.Throws<UnauthorizedAccessException>(() => a.Update());
				borAccountEdit e = new boAccount(changer).Edit(id, borAccountEditMode.Base);
				e.Notes = "changed";
				e.Update();
				borAccountEdit b = new boAccount(adder).Init();
				b.Number = "R3";
				b.Update();
				b.Notes = "changed";
				// Once b is saved, a further change is an edit, so the context with only 10.02 is
				// refused.
				Assert.Throws<UnauthorizedAccessException>(() => b.Update());
			}
		}
	}

	/// <summary>
	/// Lookup rows made through their list classes.
	/// </summary>
	internal static class Lookups
	{
		/// <summary>
		/// Each helper saves a lookup row that has only a code and returns its ID, which tests
		/// assign to accounts or compare.
		/// </summary>
		public static int Terms(IBusinessContext ctx, string code)
		{
			borPaymentTerms t = new boPaymentTermsList(ctx).Init();
			t.Code = code;
			t.Update();
			return t.ID;
		}

		public static int Charge(IBusinessContext ctx, string code)
		{
			borFinanceCharge c = new boFinanceChargeList(ctx).Init();
			c.Code = code;
			c.Update();
			return c.ID;
		}
	}
}
