/*
 * Checks the store-inventory business objects for categories, departments and items, and the item
 * tax and supplier lookups. Each record type is created, read in view and edit modes, copied,
 * changed, listed and deleted, with the same steps repeated for each type. Helpers create one
 * record of each type with fixed field values, and the tests compare what they read against those
 * values. Lookups are checked by ID and by code, in exact and prefix form, and through account
 * links.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class StoreInventoryTests : IDisposable
	{
		private readonly TestDatabase db = new TestDatabase();
		private BusinessContext Ctx { get { return this.db.Context; } }

		public void Dispose() { this.db.Dispose(); }

		private void Sql(string sql, params object[] values)
		{
			this.Ctx.Database.DefaultScope.Execute(sql, values.Select((v, i) => new SqlParamValue("@p" + i, v)).ToArray());
		}

		private borCategoryEdit NewCategory(string name)
		{
			borCategoryEdit c = new boCategory(this.Ctx).Init();
			// The code is the first three letters in upper case, so Beverages gets BEV.
			c.Name = name; c.Code = name.Substring(0, 3).ToUpperInvariant();
			c.Update();
			return c;
		}

		private borDepartmentEdit NewDepartment(string name)
		{
			borDepartmentEdit d = new boDepartment(this.Ctx).Init();
			// CopyRecord fills the new record from an update record, here with HQID 5.
			d.CopyRecord(new recDepartmentUpdate { HQID = 5, Name = name, Code = "D1" });
			d.Update();
			return d;
		}

		private borItemEdit NewItem(string code)
		{
			borItemEdit i = new boItem(this.Ctx).Init();
			// Type, inactive flag, quantity and price get non-default values, so the read-back can
			// tell that they were stored.
			i.ItemType = ItemTypeEnum.Kit; i.ItemLookupCode = code; i.Description = "Gift basket";
			i.Inactive = true; i.Quantity = 3; i.Price = 9.99m;
			i.Update();
			return i;
		}

		[Fact]
		public void Categories()
		{
			boCategory bo = new boCategory(this.Ctx);
			borCategoryEdit c = this.NewCategory("Beverages");
			Assert.Equal("BEV", borCategory.Get(this.Ctx, c.ID, borCategoryViewMode.Full).Code);

			// Edit and Copy can be reached both as static helpers and through the business object;
			// the copy is a new record that saves under its own ID.
			borCategoryEdit edit = borCategoryEdit.Edit(this.Ctx, c.ID, borCategoryEditMode.Full);
			edit.Name = "Drinks";
			edit.Update();
			borCategoryEdit copy = bo.Copy(c.ID, borCategoryEditMode.Base);
			copy.Name = "Snacks";
			copy.Update();
			Assert.Equal(new[] { "Drinks", "Snacks" }, new[] { bo.Get(c.ID, borCategoryViewMode.Base).Name, bo.Get(copy.ID, borCategoryViewMode.Base).Name });
			// After Delete, Get returns null rather than throwing.
			copy.Delete();
			Assert.Null(bo.Get(copy.ID, borCategoryViewMode.Base));

			boCategoryList list = new boCategoryList(this.Ctx);
			list.Load(0);
			// The list views the same table instance that the table source builds for this
			// context, so the list and the builder share one cached table.
			Assert.Same(tsCategory.Build(this.Ctx), list.View.Table);
			edit.Name = "Soft drinks";
			edit.Update();
			// Resync reloads the row from storage and returns true while the row exists; after the
			// list row is deleted, the edit object's Resync returns false.
			Assert.True(list[0].Resync());
			Assert.Equal("Soft drinks", list.Single().Name);
			list[0].Delete();
			Assert.Equal(0, list.Count);
			Assert.False(edit.Resync());
		}

		[Fact]
		public void Departments()
		{
			boDepartment bo = new boDepartment(this.Ctx);
			borDepartmentEdit d = this.NewDepartment("Grocery");
			borDepartment view = borDepartment.Get(this.Ctx, d.ID, borDepartmentViewMode.Full);
			Assert.Equal(new object[] { 5, "Grocery", "D1" }, new object[] { view.HQID, view.Name, view.Code });

			borDepartmentEdit edit = bo.Edit(d.ID, borDepartmentEditMode.Full);
			edit.Code = "D2";
			edit.Update();
			borDepartmentEdit copy = bo.Copy(d.ID, borDepartmentEditMode.Full);
			copy.Name = "Produce";
			copy.Update();
			// A view object picks up the edited code through Resync.
			Assert.True(view.Resync());
			Assert.Equal("D2", view.Code);
			copy.Delete();

			boDepartmentList list = new boDepartmentList(this.Ctx);
			list.Load(0);
			Assert.Same(tsDepartment.Build(this.Ctx), list.View.Table);
			Assert.True(list.Single().Resync());
			list[0].Delete();
			Assert.Null(bo.Get(d.ID, borDepartmentViewMode.Base));
		}

		[Fact]
		public void Items()
		{
			boItem bo = new boItem(this.Ctx);
			borItemEdit i = this.NewItem("A100");
			// Get by lookup code with the exact flag set finds the item just made.
			borItem view = bo.Get("A100", true, borItemViewMode.Full);
			Assert.Equal(new object[] { i.ID, ItemTypeEnum.Kit, "Gift basket", true, 3m, 9.99m },
				new object[] { view.ID, view.ItemType, view.Description, view.Inactive, view.Quantity, view.Price });

			borItemEdit edit = borItemEdit.Edit(this.Ctx, i.ID, borItemEditMode.Full);
			edit.ItemType = ItemTypeEnum.Standard; edit.Inactive = false; edit.Price = 12.5m;
			edit.Update();
			borItemEdit copy = bo.Copy(i.ID, borItemEditMode.Base);
			copy.ItemLookupCode = "A101";
			copy.Update();
			Assert.True(view.Resync());
			Assert.Equal(new object[] { ItemTypeEnum.Standard, false, 12.5m }, new object[] { view.ItemType, view.Inactive, view.Price });
			copy.Delete();

			boItemList list = new boItemList(this.Ctx);
			list.Load(0);
			Assert.Same(tsItem.Build(this.Ctx), list.View.Table);
			// ItemTypeList shows the item type's name as text.
			Assert.Equal("Standard", list.Single().ItemTypeList);
			Assert.True(list[0].Resync());
			list[0].Delete();
			Assert.Null(borItem.Get(this.Ctx, i.ID, borItemViewMode.Base));
		}

		[Fact]
		public void BlankNameOrLookupCodeOfNewRecordIsRefused()
		{
			// A new category or department with no name, and an item with a description but no
			// lookup code, are refused on Update.
			Assert.Throws<ValidationException>(() => new boCategory(this.Ctx).Init().Update());
			Assert.Throws<ValidationException>(() => new boDepartment(this.Ctx).Init().Update());
			borItemEdit item = new boItem(this.Ctx).Init();
			item.Description = "No code";
			Assert.Throws<ValidationException>(() => item.Update());
		}

		[Fact]
		public void DuplicateCategoryNameAndItemLookupCodeAreRefused()
		{
			borCategoryEdit c = this.NewCategory("Beverages");
			// A second category with the same name or a second item with the same code is refused,
			// while saving a record under its own current name is allowed.
			Assert.Throws<ValidationException>(() => this.NewCategory("Beverages"));
			this.NewItem("A100");
			Assert.Throws<ValidationException>(() => this.NewItem("A100"));
			c.Name = "Beverages";
			c.Update();
		}

		[Fact]
		public void LooseAndExactKeys()
		{
			int c = this.NewCategory("Beverages").ID, d = this.NewDepartment("Grocery").ID, i = this.NewItem("A100").ID;
			boCategory categories = new boCategory(this.Ctx);
			boDepartment departments = new boDepartment(this.Ctx);
			boItem items = new boItem(this.Ctx);

			// With exact set, a partial key finds nothing but case is ignored; with exact cleared,
			// the key matches as a prefix.
			Assert.Null(categories.Get("Bev", true, borCategoryViewMode.Base));
			Assert.Equal(c, categories.Get("Bev", false, borCategoryViewMode.Base).ID);
			Assert.Equal(c, categories.Get("beverages", true, borCategoryViewMode.Base).ID);
			Assert.Null(departments.Get("Gro", true, borDepartmentViewMode.Base));
			Assert.Equal(d, departments.Get("Gro", false, borDepartmentViewMode.Base).ID);
			Assert.Equal(d, departments.Get("Grocery", true, borDepartmentViewMode.Base).ID);
			Assert.Null(items.Get("A1", true, borItemViewMode.Base));
			Assert.Equal(i, items.Get("A1", false, borItemViewMode.Base).ID);
		}

		[Fact]
		public void CopyRecordIntoExistingRecordChangesOnlyWhatDiffers()
		{
			List<string> changed = new List<string>();
			Action<INotifyPropertyChanged> watch = r => r.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
			borCategoryEdit c = new boCategory(this.Ctx).Edit(this.NewCategory("Beverages").ID, borCategoryEditMode.Full);
			borDepartmentEdit d = new boDepartment(this.Ctx).Edit(this.NewDepartment("Grocery").ID, borDepartmentEditMode.Full);
			borItemEdit i = new boItem(this.Ctx).Edit(this.NewItem("A100").ID, borItemEditMode.Full);
			watch(c); watch(d); watch(i);
			// Each update record matches its target in all but one field, so only Code, Name and
			// Quantity raise PropertyChanged, in the order the records were copied.
			c.CopyRecord(new recCategoryUpdate { Name = "Beverages", Code = "DRK" });
			d.CopyRecord(new recDepartmentUpdate { Name = "Food", Code = "D1" });
			i.CopyRecord(new recItemUpdate { ItemLookupCode = "A100", Description = "Gift basket", Quantity = 4, Price = 9.99m });
			Assert.Equal(new[] { "Code", "Name", "Quantity" }, changed);

			// Each changed value is saved and then read back.
			c.Update(); d.Update(); i.Update();
			Assert.Equal("DRK", borCategory.Get(this.Ctx, c.ID, borCategoryViewMode.Base).Code);
			Assert.Equal("Food", borDepartment.Get(this.Ctx, d.ID, borDepartmentViewMode.Base).Name);
			Assert.Equal(4m, borItem.Get(this.Ctx, i.ID, borItemViewMode.Base).Quantity);
		}

		[Fact]
		public void ItemTaxAndSupplierLookups()
		{
			this.Sql("INSERT INTO ItemTax (HQID, Code, Description) VALUES (1, 'STATE', 'State tax'), (2, 'CITY', 'City tax')");
			this.Sql("INSERT INTO Supplier (Code, Name, Inactive) VALUES ('ACME', 'Acme Corp', 0), ('OLD', 'Old Supply', 1)");

			// Dictionary lookups take either an ID or a code, and codes match without regard to
			// case; an unknown ID returns an entry whose IsValid is false rather than null, and an
			// inactive supplier is found but is not valid.
			loItemTax taxes = this.Ctx.Dictionary.Get<loItemTax>();
			Assert.Equal(new object[] { "City tax", 2 }, new object[] { taxes[2].Name, taxes["city"].HQID });
			Assert.False(taxes[9].IsValid);
			loSupplier suppliers = this.Ctx.Dictionary.Get<loSupplier>();
			Assert.Equal(new object[] { "Acme Corp", 2, false }, new object[] { suppliers[1].Name, suppliers["OLD"].ID, suppliers["OLD"].IsValid });

			// Reads go through the context's proxy with a key encoded by ParamEncoder; a string
			// key encoded with true must match the whole code, ignoring case, while one encoded
			// with false matches as a prefix.
			Func<string, dorItemTax> tax = key => ((doaItemTax)this.Ctx.Proxy.Get(this.Ctx, typeof(aoItemTax), key, null))?.REC;
			Func<string, dorSupplier> supplier = key => ((doaSupplier)this.Ctx.Proxy.Get(this.Ctx, typeof(aoSupplier), key, null))?.REC;
			Assert.Equal("CITY", tax(ParamEncoder.EncodeKey(2)).Code);
			Assert.Null(tax(ParamEncoder.EncodeKey("CIT", true)));
			Assert.Equal(2, tax(ParamEncoder.EncodeKey("CIT", false)).ID);
			Assert.Equal("OLD", supplier(ParamEncoder.EncodeKey(2)).Code);
			Assert.Null(supplier(ParamEncoder.EncodeKey("AC", true)));
			Assert.Equal(1, supplier(ParamEncoder.EncodeKey("AC", false)).ID);
			Assert.Equal("Acme Corp", supplier(ParamEncoder.EncodeKey("acme", true)).Name);
		}

		[Fact]
		public void GetForFindsTheLinkedRecord()
		{
			int c = this.NewCategory("Beverages").ID, d = this.NewDepartment("4 Seasons").ID, i = this.NewItem("A100").ID;
			// Before any link rows exist, no department is found for customer link 4.
			Assert.Null(new boDepartment(this.Ctx).GetFor(AccountLinkType.Customer, 4, borDepartmentViewMode.Base));
			// Link IDs are stored as text, and rows of type 1 are found by the Customer lookups
			// below but not by the Optical one.
			this.Sql("INSERT INTO AR_AccountLink (AccountID, LinkID, Type) VALUES (@p0, '41', 1), (@p1, '42', 1), (@p2, '43', 1)", c, d, i);

			Assert.Equal(c, new boCategory(this.Ctx).GetFor(AccountLinkType.Customer, 41, borCategoryViewMode.Base).ID);
			Assert.Equal(d, new boDepartment(this.Ctx).GetFor(AccountLinkType.Customer, 42, borDepartmentViewMode.Base).ID);
			Assert.Equal(i, new boItem(this.Ctx).GetFor(AccountLinkType.Customer, 43, borItemViewMode.Base).ID);
			Assert.Null(new boItem(this.Ctx).GetFor(AccountLinkType.Optical, 43, borItemViewMode.Base));
		}
	}
}
