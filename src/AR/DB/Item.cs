using System;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A row of the host's Item table as the lists show it.
	/// </summary>
	[Serializable]
	public class dorItemBase : dorBase
	{
		public ItemTypeEnum ItemType { get; set; }
		/// <summary>The item type as the lists show it.</summary>
		public string ItemTypeList { get { return this.ItemType.ToString(); } }
		public string ItemLookupCode { get; set; }
		public string Description { get; set; }
		public bool Inactive { get; set; }
		public decimal Quantity { get; set; }
		public decimal Price { get; set; }
	}

	/// <summary>
	/// A whole row of Item.
	/// </summary>
	[Serializable]
	public class dorItem : dorItemBase, IItemRecord
	{
		public IItemRecord GetRecord() { return this; }
	}

	/// <summary>
	/// An item as it travels between the bo and the ao class.
	/// </summary>
	[Serializable]
	public class doaItem
	{
		public doaItem(dorItem rec)
		{
			this.REC = rec;
		}

		public dorItem REC { get; private set; }
	}

	/// <summary>
	/// Outside data that CopyRecord brings into an item.
	/// </summary>
	[Serializable]
	public class recItemUpdate
	{
		public string ItemLookupCode { get; set; }
		public string Description { get; set; }
		public bool Inactive { get; set; }
		public decimal Quantity { get; set; }
		public decimal Price { get; set; }
	}

	/// <summary>
	/// Data access to Item.
	/// </summary>
	public class doItem
	{
		public dorItem Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorItem>("SELECT * FROM Item WHERE ID = @ID", new SqlParamValue("@ID", id));
		}

		/// <summary>
		/// Inserts a new item or updates it; a new one's ID goes back into the record.
		/// </summary>
		public void Update(SqlDatabaseScope scope, doaItem doa)
		{
			scope.Save("Item", doa.REC, "ItemType", "ItemLookupCode", "Description", "Inactive", "Quantity", "Price");
		}

		public void Delete(SqlDatabaseScope scope, dorItemBase rec)
		{
			scope.Delete("Item", rec.ID);
		}
	}

	public static class doItemList
	{
		/// <summary>
		/// The items (id 0) or the item of ID id, narrowed and ordered by the query.
		/// </summary>
		public static object Get(SqlDatabaseScope scope, rrTableQuery query, int id, string param)
		{
			return scope.SelectList<dorItemBase>("SELECT * FROM Item WHERE @id = 0 OR ID = @id", query, new SqlParamValue("@id", id));
		}
	}

	/// <summary>
	/// The schema of Item: listed by lookup code.
	/// </summary>
	public static class tsItemBase
	{
		public static rrTable Build()
		{
			return new rrTable(rhItem.TableName, rhItem.Field.ItemLookupCode);
		}
	}
}
