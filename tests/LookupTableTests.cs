/*
 * Checks the accounts-receivable lookup tables (payment terms, finance charges, statement types,
 * account groups and account managers) through their list objects. Records are created with Init,
 * changed through Edit or Copy, saved with Update, and then read back through lom resolvers or the
 * context dictionary. Each test gets its own TestDatabase, which Dispose releases. The raw-insert
 * test relies on this to get row IDs 1 and 2.
 */
using System;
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
	public class LookupTableTests : IDisposable
	{
		private readonly TestDatabase db = new TestDatabase();
		/// <summary>
		/// A new helper is built over the same context on every access, so no helper instance is
		/// kept between reads.
		/// </summary>
		private ContextHelper CH { get { return new ContextHelper(this.db.Context); } }

		public void Dispose() { this.db.Dispose(); }

		private class Dataset : IStatementDataset { public int ID { get; set; } }

		[Fact]
		public void PaymentTerms()
		{
			boPaymentTermsList list = new boPaymentTermsList(this.db.Context);
			borPaymentTerms pt = list.Init();
			pt.Code = "NET30"; pt.ExtCode = "N30"; pt.Name = "Net 30";
			pt.DateDueType = PaymentTermsDateDue.Statement; pt.GracePeriod = 30; pt.MinimumPayment = 12.5m;
			pt.Update();
			Assert.Equal("Net 30", this.CH.Dictionary.PaymentTerms[pt.ID].Name);

			borPaymentTerms edit = list.Edit(pt.ID, borPaymentTermEditMode.Full);
			edit.Name = "Thirty days";
			edit.Update();
			// The copy starts from the saved record, so it carries the renamed Name; only its Code
			// changes before saving.
			borPaymentTerms copy = list.Copy(pt.ID, borPaymentTermEditMode.Base);
			copy.Code = "NET31";
			copy.Update();

			// The lowercase key still finds NET31, so codes are matched regardless of case; the
			// date type, grace period and minimum payment all came through the copy.
			lorPaymentTerms lor = new lomPaymentTerms(() => this.CH.Dictionary.PaymentTerms).Resolve("net31");
			Assert.Equal(new object[] { "Thirty days", PaymentTermsDateDue.Statement, 30, 12.5m },
				new object[] { lor.Name, lor.DateDueType, lor.GracePeriod, lor.MinimumPayment });
			// After reloading, index 1 is NET31, and deleting it also drops it from the
			// dictionary.
			list.Load(0);
			list[1].Delete();
			Assert.Null(this.CH.Dictionary.PaymentTerms["NET31"]);
			// The original keeps its ExtCode through the Full edit and the deletion of its copy.
			Assert.Equal("N30", list.Edit(pt.ID, borPaymentTermEditMode.Base).ExtCode);
		}

		[Fact]
		public void FinanceCharges()
		{
			boFinanceChargeList list = new boFinanceChargeList(this.db.Context);
			borFinanceCharge fc = list.Init();
			fc.Code = "STD"; fc.Name = "Standard"; fc.MinimumCharge = 2m; fc.AnnualInterestRate = 18; fc.ApplyToFinCharge = true;
			fc.Update();
			borFinanceCharge copy = list.Copy(fc.ID, borFinanceChargeEditMode.Full);
			copy.Code = "LOW"; copy.AnnualInterestRate = 6;
			copy.Update();
			borFinanceCharge edit = list.Edit(fc.ID, borFinanceChargeEditMode.Base);
			edit.MinimumCharge = 3m;
			edit.Update();

			// Resolving by ID shows the Base edit's MinimumCharge of 3 beside the unchanged rate;
			// AnnualInterestRate is a double, hence 18.0.
			IFinanceChargeEntry std = new lomFinanceCharge(() => this.CH.Dictionary.FinanceCharges).Resolve(fc.ID);
			Assert.Equal(new object[] { "STD", 3m, 18.0, true }, new object[] { std.Code, std.MinimumCharge, std.AnnualInterestRate, std.ApplyToFinCharge });
			Assert.Equal(6.0, this.CH.Dictionary.FinanceCharges["LOW"].AnnualInterestRate);
			list.Load(0);
			// The loaded list is in code order, so LOW comes before STD even though it was saved
			// second.
			Assert.Equal(new[] { "LOW", "STD" }, list.Select(r => r.Code));
		}

		[Fact]
		public void StatementTypes()
		{
			boStatementTypeList list = new boStatementTypeList(this.db.Context);
			// The datasets are supplied as 2, 1, and the check below shows the list keeps them
			// sorted by ID.
			list.LoadDataset(new IStatementDataset[] { new Dataset { ID = 2 }, new Dataset { ID = 1 } });
			borStatementType st = list.Init();
			st.Code = "STD"; st.Name = "Standard"; st.DataSet = 2;
			st.Update();
			Assert.Equal(2, list.Edit(st.ID, borStatementTypeEditMode.Full).GetDataset().ID);
			Assert.Equal(new[] { 1, 2 }, list.Datasets.Select(d => d.ID));

			borStatementType copy = list.Copy(st.ID, borStatementTypeEditMode.Base);
			copy.Code = "CUST"; copy.Template = "custom.rpt";
			copy.Update();
			// The Base-mode copy keeps Name and DataSet from its source and adds its own Template.
			lorStatementType lor = new lomStatementType(() => this.CH.Dictionary.StatementTypes).Resolve("CUST");
			Assert.Equal(new object[] { "Standard", 2, "custom.rpt" }, new object[] { lor.Name, lor.DataSet, lor.Template });
		}

		[Fact]
		public void AoGetMatchesCodeKeysInTheCodeColumn()
		{
			foreach (var t in new[] { ("AR_ReasonCode", typeof(aoReasonCode)), ("AR_PaymentTerms", typeof(aoPaymentTerms)), ("AR_FinanceCharge", typeof(aoFinanceCharge)), ("AR_StatementType", typeof(aoStatementType)) })
			{
				// Inserting into a fresh table gives code '2' the ID 1 and code 'NET60' the ID 2.
				this.db.Context.Database.DefaultScope.Execute("INSERT INTO " + t.Item1 + " (Code) VALUES ('2'), ('NET60')");
				// '=2' yields ID 1, not 2, so the '=' form compares against Code instead of
				// reading the digits as an ID. '=NET60' yields 2, and '~net' finds NET60 despite
				// the case difference. A miss would show up as null through the ?. operator.
				Assert.Equal(new int?[] { 1, 2, 2 }, new[] { "=2", "=NET60", "~net" }.Select(k => ((dorBase)this.db.Context.Proxy.Get(this.db.Context, t.Item2, k, null))?.ID));
			}
		}

		[Fact]
		public void AccountGroups()
		{
			boAccountGroupList list = new boAccountGroupList(this.db.Context);
			borAccountGroup g = list.Init();
			// Each linked field gets a distinct value, so a field copied into the wrong slot fails
			// the comparison below.
			g.Code = "RETAIL"; g.Name = "Retail customers"; g.NumberSeries = 4; g.PayTermsID = 5; g.FinChargeID = 6;
			g.CurrencyID = 7; g.ManagerID = 8; g.CountryID = 9; g.RegionID = 10; g.LocationID = 11; g.StatementType = 12;
			g.CreditLimit = 500m; g.CreditLimitCheck = AccountCreditLimitCheck.Customer; g.ApplicationMethod = AccountApplicationMethod.Manual;
			g.Update();
			// In Full mode every field set above except Code arrives in the WHOLE group, as the
			// resolver check confirms.
			borAccountGroup copy = list.Copy(g.ID, borAccountTypeEditMode.Full);
			copy.Code = "WHOLE";
			copy.Update();

			lorAccountGroup lor = new lomAccountGroup(() => this.CH.Dictionary.AccountGroups).Resolve("WHOLE");
			Assert.Equal(new object[] { "Retail customers", 4, 5, 6, 7, 8, 9, 10, 11, 12, 500m, AccountCreditLimitCheck.Customer, AccountApplicationMethod.Manual },
				new object[] { lor.Name, lor.NumberSeries, lor.PayTermsID, lor.FinChargeID, lor.CurrencyID, lor.ManagerID, lor.CountryID,
					lor.RegionID, lor.LocationID, lor.StatementType, lor.CreditLimit, lor.CreditLimitCheck, lor.ApplicationMethod });
			borAccountGroup edit = list.Edit(copy.ID, borAccountTypeEditMode.Base);
			edit.Delete();
			Assert.Null(this.CH.Dictionary.AccountGroups["WHOLE"]);
		}

		[Fact]
		public void AccountManagers()
		{
			boAccountManagerList list = new boAccountManagerList(this.db.Context);
			borAccountManager m = list.Init();
			m.Code = "JS"; m.SetName("Mr", "John", null, "Smith", null);
			m.PhoneNumber = "555-1"; m.EMail = "js@example.com";
			m.Update();
			// Name is stored as last name, comma, first name, without the title.
			Assert.Equal("Smith, John", m.Name);

			borAccountManager edit = list.Edit(m.ID, borAccountManagerEditMode.Full);
			// FullName reads title, first, last; assigning it re-splits the text, so a three-word
			// value becomes the last word followed by the first two in Name.
			Assert.Equal("Mr John Smith", edit.FullName);
			edit.FullName = "Jane Q Doe";
			edit.Update();
			lorAccountManager lor = new lomAccountManager(() => this.CH.Dictionary.AccountManagers).Resolve(m.ID);
			Assert.Equal(new object[] { "Doe, Jane Q", "555-1", "js@example.com" }, new object[] { lor.Name, lor.PhoneNumber, lor.EMail });
		}

		[Fact]
		public void DuplicateAndBlankCodesAreRefused()
		{
			// dynamic lets one loop drive five unrelated list types that share Init, Copy, Update
			// and ID.
			dynamic[] lists = { new boPaymentTermsList(this.db.Context), new boFinanceChargeList(this.db.Context),
				new boStatementTypeList(this.db.Context), new boAccountGroupList(this.db.Context), new boAccountManagerList(this.db.Context) };
			foreach (dynamic list in lists)
			{
				dynamic first = list.Init();
				first.Code = "A1";
				first.Update();
				// The copy keeps code A1, so saving it is refused as a duplicate.
				dynamic copy = list.Copy(first.ID, 0);
				Assert.Throws<ValidationException>(() => { copy.Update(); });
				dynamic second = list.Init();
				// Lowercase a1 is refused too, so uniqueness ignores case.
				second.Code = "a1";
				Assert.Throws<ValidationException>(() => { second.Update(); });
				dynamic blank = list.Init();
				Assert.Throws<ValidationException>(() => { blank.Update(); });
			}
		}

		[Fact]
		public void LoadedListFollowsSavesAndDeletesOfEditedRecords()
		{
			int a = Lookups.Terms(this.db.Context, "NET10"), b = Lookups.Terms(this.db.Context, "NET20");
			boPaymentTermsList list = new boPaymentTermsList(this.db.Context);
			list.Load(0);
			borPaymentTerms edit = list.Edit(a, borPaymentTermEditMode.Base);
			edit.Name = "Ten days";
			edit.Update();
			// Both changes go through Edit objects rather than the loaded items, yet the loaded
			// list reflects both, leaving one renamed entry.
			list.Edit(b, borPaymentTermEditMode.Base).Delete();
			Assert.Equal("Ten days", list.Single().Name);
		}

		[Fact]
		public void FieldRulesAreRefused()
		{
			borPaymentTerms pt = new boPaymentTermsList(this.db.Context).Init();
			// Invalid values are refused by the setters themselves, before any Update, and a
			// refused assignment leaves the earlier value in place.
			Assert.Throws<ValidationException>(() => pt.GracePeriod = -1);
			Assert.Throws<ValidationException>(() => pt.MinimumPayment = -0.01m);
			borFinanceCharge fc = new boFinanceChargeList(this.db.Context).Init();
			fc.MinimumCharge = 1m;
			Assert.Throws<ValidationException>(() => fc.MinimumCharge = -1m);
			Assert.Throws<ValidationException>(() => fc.AnnualInterestRate = -0.5);
			Assert.Equal(1m, fc.MinimumCharge);

			boStatementTypeList types = new boStatementTypeList(this.db.Context);
			borStatementType st = types.Init();
			st.Code = "T"; st.DataSet = 1; st.Template = "t.rpt";
			// Assigning the same DataSet again is accepted, but changing it to another value is
			// refused.
			st.DataSet = 1;
			Assert.Throws<ValidationException>(() => st.DataSet = 2);
		}

		[Fact]
		public void ResolverRefusesUnknownAndInactive()
		{
			boPaymentTermsList list = new boPaymentTermsList(this.db.Context);
			borPaymentTerms pt = list.Init();
			pt.Code = "OLD"; pt.Inactive = true;
			pt.Update();
			lomPaymentTerms lom = new lomPaymentTerms(() => this.CH.Dictionary.PaymentTerms);
			// ID 0 resolves to null instead of an error, while an inactive record (by ID or code),
			// an unknown code and an unknown ID all throw.
			Assert.Null(lom.Resolve(0));
			Assert.Throws<ValidationException>(() => lom.Resolve(pt.ID));
			Assert.Throws<ValidationException>(() => lom.Resolve("OLD"));
			Assert.Throws<ValidationException>(() => lom.Resolve("NONE"));
			Assert.Throws<ValidationException>(() => lom.Resolve(pt.ID + 1));
		}
	}
}
