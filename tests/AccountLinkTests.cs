/*
 * Tests how receivable accounts are tied to store customers, add-in contacts and optical records.
 * Each test uses its own TestDatabase, and the constructor seeds it with customers 11 and 12. An
 * account is made either through boAccountCreate (Init from a customer ID or a record, then
 * InitAccount, then Link) or attached afterwards through boAccountLink (Open an account, Add a
 * customer or contact, Load to list the links). Each result is read back through boAccount.GetFor
 * or through raw SQL on the AR_AccountLink and Customer tables.
 */
using System;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.RMS.BO;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class AccountLinkTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance of the class for each test, so each test gets its own
		/// database object and the seed rows below.
		/// </summary>
		private readonly TestDatabase db = new TestDatabase();
		private readonly boAccount accounts;

		public AccountLinkTests()
		{
			this.accounts = new boAccount(this.db.Context);
			// Customer 11 has a title, company and address and is in store 2. Customer 12 leaves
			// those null and is in store 1.
			this.Sql("INSERT INTO Customer (ID, AccountNumber, Title, FirstName, LastName, Company, Address1, City, StoreID) VALUES "
				+ "(11, 'R-11', 'Mr', 'Carl', 'Carlson', 'Plant', '5 Elm St', 'Springfield', 2), (12, 'R-12', NULL, 'Lenny', 'Leonard', NULL, NULL, 'Shelbyville', 1)");
		}

		public void Dispose() { this.db.Dispose(); }

		/// <summary>
		/// Sql and Value run statements directly on the context's default scope, outside the
		/// business objects. Tests use them to plant rows and to read what was stored.
		/// </summary>
		private void Sql(string sql, params SqlParamValue[] ps) { this.db.Context.Database.DefaultScope.Execute(sql, ps); }

		private object Value(string sql, params SqlParamValue[] ps) { return this.db.Context.Database.DefaultScope.ExecuteScalar(sql, ps); }

		/// <summary>
		/// Saves an account that has only a number, so that links can be added to it. Update gives
		/// it its ID.
		/// </summary>
		private borAccountEdit Account(string number)
		{
			borAccountEdit a = this.accounts.Init();
			a.Number = number;
			a.Update();
			return a;
		}

		/// <summary>
		/// Runs the whole create path for a store customer. A null number keeps what InitAccount
		/// proposed, which with UseRmsNumber on is the customer's own account number.
		/// </summary>
		private boAccountCreate Create(int customerID, string number)
		{
			boAccountCreate bo = new boAccountCreate(this.db.Context);
			bo.Init(customerID);
			borAccountEdit edit = bo.InitAccount();
			if (number != null) edit.Number = number;
			bo.Link(edit);
			return bo;
		}

		[Fact]
		public void AccountForAStoreCustomer()
		{
			boAccountCreate bo = new boAccountCreate(this.db.Context);
			bo.Init(11);
			// Before Link, the contact side is filled from customer 11: title, first and last name
			// joined into ContactName. AccountID stays 0 because no account is linked yet.
			Assert.Equal(new object[] { "R-11", "Mr Carl Carlson", "Plant", "Springfield", AccountCreateOrigin.RMS, 0 },
				new object[] { bo.ContactCode, bo.ContactName, bo.ContactCompany, bo.ContactCity, bo.ContactOrigin, bo.AccountID });

			borAccountEdit edit = bo.InitAccount();
			edit.Number = "C11";
			bo.Link(edit);
			// The new account copies name, company and first address line from the customer.
			// GetFor by customer ID then finds it, so the link row was written.
			Assert.Equal(new object[] { "C11", "Mr Carl Carlson", "Plant", "5 Elm St" },
				new object[] { bo.AccountCode, bo.AccountFullName, bo.AccountCompany, bo.AccountAddress1 });
			Assert.Equal(bo.AccountID, this.accounts.GetFor(AccountLinkType.Customer, 11, borAccountViewMode.Base).ID);
		}

		[Fact]
		public void AccountForAnAddInContact()
		{
			boAccountCreate bo = new boAccountCreate(this.db.Context);
			// A recAccountCreate supplies an add-in contact instead of a store customer. With
			// LinkType Optical, the reported origin is Optical and the name is built from first
			// and last name.
			bo.Init(new recAccountCreate { ID = 21, LinkType = AccountLinkType.Optical, Type = AccountType.Individual,
				FirstName = "Lou", LastName = "Lens", City = "Ogdenville" });
			Assert.Equal(new object[] { AccountCreateOrigin.Optical, "Lou Lens", 0 }, new object[] { bo.ContactOrigin, bo.ContactName, bo.AccountID });

			borAccountEdit edit = bo.InitAccount();
			edit.Number = "P21";
			bo.Link(edit);
			Assert.Equal(new object[] { "P21", "Lou Lens", "Ogdenville" }, new object[] { bo.AccountCode, bo.AccountName, bo.AccountCity });
			// The link is stored under the record's own link type and ID 21, so GetFor must be
			// asked with that same type.
			Assert.Equal(bo.AccountID, this.accounts.GetFor(AccountLinkType.Optical, 21, borAccountViewMode.Base).ID);
		}

		[Fact]
		public void ExistingAccountLinkedToANewStoreCustomer()
		{
			borAccountEdit a = this.accounts.Init();
			a.Number = "E1";
			a.SetName(null, "Edna", null, "Krabappel", null);
			a.Update();
			boAccountCreate bo = new boAccountCreate(this.db.Context);
			// EditAccount refuses an unknown account ID with a ValidationException.
			Assert.Throws<MELDADEX.APP.Core.ValidationException>(() => bo.EditAccount(999));

			Guid guid = Guid.NewGuid();
			// This Link overload takes a Guid, a store number and a link type and returns the same
			// account. It also creates a customer under that Guid, carrying the account number,
			// the last name and store 3.
			Assert.Equal(a.ID, bo.Link(bo.EditAccount(a.ID), guid, 3, AccountLinkType.Customer).ID);
			borCustomer customer = borCustomer.Get(this.db.Context, guid, borCustomerViewMode.Base);
			Assert.Equal(new object[] { "E1", "Krabappel", 3 }, new object[] { customer.AccountNumber, customer.LastName, customer.StoreID });
			Assert.Equal(a.ID, this.accounts.GetFor(AccountLinkType.Customer, guid, borAccountViewMode.Base).ID);
		}

		[Fact]
		public void AccountLinksListTheLinkedCustomerAndContact()
		{
			borAccountEdit a = this.Account("L1");
			// The optical contact row is planted directly. It is linked below, but it is only
			// listed once optical integration is switched on.
			this.Sql("INSERT INTO RROPT_ContactDetail (ID, AccountNumber, First, Last, City) VALUES (31, 'OC31', 'Opal', 'Optic', 'Capital City')");
			boAccountLink links = new boAccountLink(this.db.Context);
			links.Open(a.ID);
			links.Add(borCustomer.Get(this.db.Context, 11, borCustomerViewMode.Base));
			links.Add(borOpticalContact.Get(this.db.Context, 31), AccountLinkType.OpticalPatient);

			// With integration off, only the customer link is listed, with its fields read from
			// customer 11.
			links.Load(0);
			borAccountLink c = links.Single();
			Assert.Equal(new object[] { 11, AccountLinkType.Customer, "R-11", "Carl", "Carlson", "Plant", "Springfield" },
				new object[] { c.LinkID, c.LinkType, c.Number, c.FirstName, c.LastName, c.Company, c.City });

			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			cfg.OpticalIntegration = true;
			cfg.Save();
			// After the configuration is saved, reloading lists both links, customer first. The
			// optical link carries contact ID 31 and its fields.
			links.Load(0);
			Assert.Equal(new[] { "R-11", "OC31" }, links.Select(l => l.Number));
			Assert.Equal(new object[] { 31, "Optic", "Capital City" }, new object[] { links[1].LinkID, links[1].LastName, links[1].City });
			Assert.Equal(a.ID, this.accounts.GetFor(AccountLinkType.Customer, 11, borAccountViewMode.Base).ID);
		}

		[Fact]
		public void PatientInsurancesOfAnOpticalOrder()
		{
			this.Sql("INSERT INTO RROPT_Order (ID, OrderNumber) VALUES (5, 1005), (6, 1006);"
				+ "INSERT INTO RROPT_Patient (ID, First, Last, BirthDate) VALUES (1, 'Zoe', 'Zed', '2001-02-03'), (2, 'Adam', 'Abbot', NULL), (3, 'Olga', 'Other', NULL);"
				+ "INSERT INTO RROPT_OrderEntry (OrderID, PatientID) VALUES (5, 1), (5, 2), (6, 3);"
				+ "INSERT INTO RROPT_Insurer (ID, Name) VALUES (1, 'Vision Plus'), (2, 'Acme Health');"
				+ "INSERT INTO RROPT_PatientInsurance (PatientID, InsurerID, PolicyNumber, PlanName) VALUES "
				+ "(1, 1, 'Z-1', 'Gold'), (2, 1, 'A-1', 'Basic'), (2, 2, 'A-2', 'Silver'), (3, 2, 'O-1', 'Basic')");

			// OrdreID selects order 5. Only the patients entered on that order appear, one row for
			// each of their insurances, so patient 3 on order 6 is left out.
			boOpticalPatientInsurance list = new boOpticalPatientInsurance(this.db.Context) { OrdreID = 5 };
			list.Load(0);
			// Rows are expected sorted by patient name and then by insurer name within a patient.
			Assert.Equal(new[] { "Adam Abbot/Acme Health/A-2", "Adam Abbot/Vision Plus/A-1", "Zoe Zed/Vision Plus/Z-1" },
				list.Select(r => r.Patient + "/" + r.Insurer + "/" + r.PolicyNumber));
			Assert.Equal(new DateTime(2001, 2, 3), list[2].BirthDate);
			// aoOpticalOrder.Get turns the encoded order number 1006 back into row ID 6.
			Assert.Equal(6, new aoOpticalOrder(this.db.Context).Get(ParamEncoder.EncodeKey(1006), null));
		}

		[Fact]
		public void CustomerAlreadyLinkedIsFound()
		{
			borAccountEdit a = this.Account("F1");
			// The link is written by hand with type 1, the value these tests use for customer
			// links, and with LinkID stored as the text '12'.
			this.Sql("INSERT INTO AR_AccountLink (AccountID, LinkID, Type) VALUES (@id, '12', 1)", new SqlParamValue("@id", a.ID));
			boAccountCreate bo = new boAccountCreate(this.db.Context);
			// Init for a customer that is already linked reports the existing account and its code
			// instead of 0.
			bo.Init(12);
			Assert.Equal(new object[] { a.ID, "F1" }, new object[] { bo.AccountID, bo.AccountCode });
		}

		[Fact]
		public void LinksMadeEachWayAreFoundTheOtherWayOnAnRmsDatabase()
		{
			// On an RMS database, customer links use the AutoID column, set here to ID + 100.
			// Customer 11 is therefore linked and found as 111.
			AppSettings.Database.DatabaseType = DatabaseType.RMS;
			this.Sql("UPDATE Customer SET AutoID = ID + 100");
			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			// CustomField 1 makes Link write the account code into the customer's CustomText1,
			// which is read back below.
			cfg.CustomField = 1;
			cfg.Save();
			boAccountCreate bo = this.Create(11, "C11");
			boAccountLink links = new boAccountLink(this.db.Context);
			links.Open(bo.AccountID);
			links.Load(0);
			Assert.Equal(new object[] { 111, "R-11", "Carlson", "5 Elm St", "C11", bo.AccountID },
				new object[] { links[0].LinkID, links[0].Number, links[0].LastName, links[0].Address1,
					this.Value("SELECT CustomText1 FROM Customer WHERE ID = 11"), this.accounts.GetFor(AccountLinkType.Customer, 111, borAccountViewMode.Base).ID });

			borAccountEdit a = this.Account("A12");
			links.Open(a.ID);
			// A link added through boAccountLink is still found by Init with the plain customer ID
			// 12, while the list shows its AutoID 112.
			links.Add(borCustomer.Get(this.db.Context, 12, borCustomerViewMode.Base));
			bo.Init(12);
			Assert.Equal(a.ID, bo.AccountID);
			Guid guid = Guid.NewGuid();
			// Linking the same account by Guid adds a second link, listed as the Guid's text after
			// the AutoID link.
			bo.Link(bo.EditAccount(a.ID), guid, 1, AccountLinkType.Customer);
			links.Load(0);
			Assert.Equal(new object[] { 112, guid.ToString() }, links.Select(l => l.LinkID));
		}

		[Fact]
		public void CustomFieldIsWrittenOnlyWhenConfigured()
		{
			this.Create(11, "N11");
			// With the default configuration, none of the five custom text columns receives the
			// account code.
			Assert.Null(this.Value("SELECT COALESCE(CustomText1, CustomText2, CustomText3, CustomText4, CustomText5) FROM Customer WHERE ID = 11"));

			boConfiguration cfg = new boConfiguration(this.db.Context);
			cfg.Load();
			// UseRmsNumber lets an account created without a number take the customer's number
			// R-12. CustomField 2 writes that code to CustomText2.
			cfg.UseRmsNumber = true;
			cfg.CustomField = 2;
			cfg.Save();
			boAccountCreate bo = this.Create(12, null);
			Assert.Equal(new object[] { "R-12", "R-12" }, new object[] { bo.AccountCode, this.Value("SELECT CustomText2 FROM Customer WHERE ID = 12") });
			bo.Init(12);
			// After another Init, the contact reports the linked account code.
			Assert.Equal("R-12", bo.Contact.Account);
		}

		[Fact]
		public void AddGivesTheStoredIDAndDeleteRemovesTheLink()
		{
			borAccountEdit a = this.Account("D1");
			boAccountLink links = new boAccountLink(this.db.Context);
			links.Open(a.ID);
			// Add returns the ID of the new AR_AccountLink row, which is compared with the stored
			// row.
			int id = links.Add(borCustomer.Get(this.db.Context, 12, borCustomerViewMode.Base));
			Assert.Equal(Convert.ToInt32(this.Value("SELECT ID FROM AR_AccountLink WHERE LinkID = '12'")), id);
			Assert.Equal(id, links.Single().ID);

			// Deleting the only link removes it from the loaded list and from the table, and
			// GetFor no longer finds an account for customer 12.
			links.Single().Delete();
			Assert.Empty(links);
			Assert.Null(this.Value("SELECT ID FROM AR_AccountLink"));
			Assert.Null(this.accounts.GetFor(AccountLinkType.Customer, 12, borAccountViewMode.Base));
		}
	}
}
