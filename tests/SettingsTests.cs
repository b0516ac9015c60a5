/*
 * Exercises the accounts-receivable settings objects against a fresh database for each test. Each
 * test seeds rows by raw SQL or through business objects, saves a settings object, then reloads it
 * through a second instance or a ContextHelper to show that the stored values come back. A new
 * TestDatabase is made for every test instance and disposed afterwards, so no state carries over
 * between tests. Reads through a fresh context show what reached storage rather than what an
 * existing context still holds.
 */
using System;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.BO;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class SettingsTests : IDisposable
	{
		private readonly TestDatabase db = new TestDatabase();

		public void Dispose() { this.db.Dispose(); }

		/// <summary>
		/// Runs raw SQL on the default scope, to seed tables that have no business object in these
		/// tests or to drop one.
		/// </summary>
		private void Sql(string sql) { this.db.Context.Database.DefaultScope.Execute(sql); }

		/// <summary>
		/// Creates and saves an account group named after its code and returns the new ID, so tests
		/// can compare settings against real keys.
		/// </summary>
		private int AddGroup(string code)
		{
			borAccountGroup g = new boAccountGroupList(this.db.Context).Init();
			g.Code = code; g.Name = code + " group";
			g.Update();
			return g.ID;
		}

		[Fact]
		public void ConfigurationSavesAndReadsBack()
		{
			int retail = this.AddGroup("RETAIL");
			int store = this.AddGroup("STORE");
			this.Sql("INSERT INTO NumberSeries (Code, Name, Prefix, NextNumber, Digits) VALUES ('AR', 'Accounts', 'A', 7, 4)");
			borStatementType st = new boStatementTypeList(this.db.Context).Init();
			st.Code = "STD"; st.Name = "Standard";
			st.Update();

			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			// The lower-case code still resolves to the RETAIL group, as the read-back of that
			// group's ID shows, so code lookups here ignore case.
			cfg.AccountGroupCode = "retail";
			cfg.CustomerGroupID = store;
			cfg.NumberSeriesCode = "AR";
			cfg.StatementTypeCode = "STD";
			cfg.UseRmsNumber = true;
			cfg.CustomField = 3;
			cfg.ClosingDayOfMonth = 25;
			cfg.OpticalIntegration = true;
			cfg.Save();

			boConfiguration again = new boConfiguration(this.db.Context);
			again.Load();
			// OpticalInstalled is expected true because the fresh database has the optical
			// module's table; the series name comes from the code set above.
			Assert.Equal(new object[] { retail, "RETAIL group", store, "Accounts", "STD", true, 3, 25, true, true },
				new object[] { again.AccountGroupID, again.AccountGroupName, again.CustomerGroupID, again.NumberSeriesName,
					again.StatementTypeCode, again.UseRmsNumber, again.CustomField, again.ClosingDayOfMonth, again.OpticalIntegration, again.OpticalInstalled });

			// The settings view holds keys rather than codes: the number series reads back as 1,
			// the ID of the only series inserted, and the statement type as its record ID.
			SettingsRmsAr settings = new ContextHelper(this.db.Context).Settings;
			Assert.Equal(new object[] { retail, store, st.ID, 1, true, 3, 25, true },
				new object[] { settings.Account.AccountGroup, settings.Account.CustomerGroup, settings.Account.StatementType,
					settings.Account.NumberSeries, settings.Account.UseRmsNumber, settings.Account.CustomField,
					settings.AccountBilling.ClosingDayOfMonth, settings.Integration.Optical });

			// only the changed block is written: the billing block keeps its day
			again.UseRmsNumber = false;
			again.Save();
			// A fresh context reads straight from storage, so the check sees what the second Save
			// wrote and not values held by the first context.
			using (BusinessContext fresh = this.db.NewContext(UserAccess.AllRights))
				Assert.Equal(new object[] { false, 25 }, new object[] { new ContextHelper(fresh).Settings.Account.UseRmsNumber, new ContextHelper(fresh).Settings.AccountBilling.ClosingDayOfMonth });
		}

		[Fact]
		public void ConfigurationRules()
		{
			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			// Each setter validates at once: CustomField 6 is refused while 3 was accepted above,
			// and an unknown group code or a series ID with no row both throw.
			Assert.Throws<ValidationException>(() => cfg.CustomField = 6);
			Assert.Throws<ValidationException>(() => cfg.AccountGroupCode = "NONE");
			Assert.Throws<ValidationException>(() => cfg.NumberSeries = 99);

			// optical integration is on only while the optical module's table exists
			cfg.OpticalIntegration = true;
			cfg.Save();
			this.Sql("DROP TABLE RROPT_Configuration");
			using (BusinessContext fresh = this.db.NewContext(UserAccess.AllRights))
				Assert.False(new ContextHelper(fresh).Settings.Integration.Optical);

			// A context built with only this rights string can load and change the configuration
			// but not save it.
			using (BusinessContext reader = this.db.NewContext("50.00"))
			{
				boConfiguration denied = new boConfiguration(reader);
				denied.Load();
				denied.ClosingDayOfMonth = 1;
				Assert.Throws<UnauthorizedAccessException>(() => denied.Save());
			}
		}

		[Fact]
		public void NumberSeriesHandsOutNextNumbers()
		{
			this.Sql("INSERT INTO NumberSeries (Code, Name, Prefix, NextNumber, Digits) VALUES ('AR', 'Accounts', 'A', 7, 4)");
			this.Sql("INSERT INTO NumberSeries (Code, Name, Inactive) VALUES ('OLD', 'Old', 1)");
			SqlDatabaseScope scope = this.db.Context.Database.DefaultScope;
			// Prefix A and four digits pad NextNumber 7 to A0007, and each call advances the
			// counter, giving A0008; the inactive second series yields an empty string instead of
			// a number.
			Assert.Equal(new[] { "A0007", "A0008", "" }, new[] { scope.GetNextNumber(1), scope.GetNextNumber(1), scope.GetNextNumber(2) });
			// Dictionary keys match the series code without regard to case.
			Assert.Equal("Accounts", new ContextHelper(this.db.Context).CoreDictionary.NumberSeries["ar"].Name);
		}

		[Fact]
		public void PosConfigurationSavesAndReadsBack()
		{
			this.Sql("INSERT INTO Tender (Code, Description, Type) VALUES ('CASH', 'Cash', 2), ('ACCT', 'On account', 1)");
			this.Sql("INSERT INTO Item (ItemLookupCode, Description) VALUES ('PAY', 'Account payment')");
			boPosConfiguration pos = new boPosConfiguration(this.db.Context);
			pos.Load();
			// Only a tender of the type ACCT has is accepted, so CASH is refused; IDs and codes
			// with no row throw as well.
			Assert.Throws<ValidationException>(() => pos.TenderTypeCode = "CASH");
			Assert.Throws<ValidationException>(() => pos.TenderType = 9);
			Assert.Throws<ValidationException>(() => pos.PaymenItemCode = "NONE");
			Assert.Throws<ValidationException>(() => pos.PaymenItem = 9);
			pos.TenderTypeCode = "acct";
			pos.PaymenItemCode = "PAY";
			// Setting the item code fills in its name at once, before any save.
			Assert.Equal("Account payment", pos.PaymenItemName);
			pos.VariableBalance = 4;
			pos.VariableCurrency = 1;
			pos.Save();

			boPosConfiguration again = new boPosConfiguration(this.db.Context);
			again.Load();
			// The tender reads back as ID 2, the second row inserted, and VariableAccount keeps
			// its default of zero.
			Assert.Equal(new object[] { 2, "On account", 1, "PAY", "Account payment", (byte)4, (byte)1, (byte)0 },
				new object[] { again.TenderType, again.TenderTypeName, again.PaymenItem, again.PaymenItemCode, again.PaymenItemName,
					again.VariableBalance, again.VariableCurrency, again.VariableAccount });
			SettingsRmsAr settings = new ContextHelper(this.db.Context).Settings;
			// The settings view packs the variable fields into one text, and index 3 returns the
			// VariableBalance of 4 set above.
			Assert.Equal(new object[] { 2, "XXX3XXX0", (byte)4 }, new object[] { settings.POS.TenderType, settings.POSVariable.Text, settings.POSVariable[3] });
		}

		[Fact]
		public void StatementParametersSaveAndReadBack()
		{
			boStatementParam p = new boStatementParam(this.db.Context);
			p.Load();
			p.DunningNotice0 = "Thank you";
			p.DunningNotice2 = "Sixty days overdue";
			p.EMailFrom = "ar@store.example";
			p.EMailSubject = "Your statement";
			p.EMailBody = "See attached.";
			p.Save();

			boStatementParam again = new boStatementParam(this.db.Context);
			again.Load();
			// A notice that was never set reads back as null, not as an empty string.
			Assert.Equal(new[] { "Thank you", null, "Sixty days overdue", "ar@store.example", "Your statement", "See attached." },
				new[] { again.DunningNotice0, again.DunningNotice1, again.DunningNotice2, again.EMailFrom, again.EMailSubject, again.EMailBody });
			StatementRmsAr statement = new ContextHelper(this.db.Context).Statement;
			Assert.Equal("Sixty days overdue", statement.DunningNotice.Get(2));
			// With sender, subject and body set, the e-mail block counts as valid.
			Assert.True(statement.EMail.IsValid);
		}

		[Fact]
		public void ClosingDateOfBillingPeriod()
		{
			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			cfg.ClosingDayOfMonth = 30;
			cfg.Save();
			AccountBillingSettings billing = new ContextHelper(this.db.Context).Settings.AccountBilling;
			// With closing day 30, false gives the last closing on or before the date and true the
			// next one; the day is clamped to the month's length, so February closes on the 28th,
			// and a date on the 31st falls after that month's closing on the 30th.
			Assert.Equal(new DateTime(2026, 2, 28), billing.CalcClosingDate(new DateTime(2026, 3, 15), false));
			Assert.Equal(new DateTime(2026, 3, 30), billing.CalcClosingDate(new DateTime(2026, 3, 15), true));
			Assert.Equal(new DateTime(2026, 2, 28), billing.CalcClosingDate(new DateTime(2026, 2, 10), true));
			Assert.Equal(new DateTime(2026, 3, 30), billing.CalcClosingDate(new DateTime(2026, 3, 31), false));
			Assert.Equal(new DateTime(2026, 4, 30), billing.CalcClosingDate(new DateTime(2026, 3, 31), true));
		}

		[Fact]
		public void OpticalContactView()
		{
			this.Sql("INSERT INTO RROPT_ContactDetail (AccountNumber, Name, First, Last, Company, City) VALUES ('P2', 'Lee', 'Ann', 'Lee', 'Optic Co', 'Springfield')");
			this.Sql("INSERT INTO RROPT_ContactDetail (AccountNumber, Name, First, Last) VALUES ('P1', 'Roe', 'Bo', 'Roe')");
			// Get takes the row ID, so 1 returns the first row inserted, P2; FullName joins First
			// and Last, and ID 3 has no row, so it returns null.
			borOpticalContact c = borOpticalContact.Get(this.db.Context, 1);
			Assert.Equal(new object[] { "P2", "Ann Lee", "Optic Co", "Springfield" }, new object[] { c.Number, c.FullName, c.Company, c.City });
			Assert.Null(borOpticalContact.Get(this.db.Context, 3));
			boOpticalContacts list = new boOpticalContacts(this.db.Context);
			list.Load(0);
			// The list comes back ordered by account number, not in insertion order.
			Assert.Equal(new[] { "P1", "P2" }, list.Select(r => r.AccountNumber));
		}
	}
}
