using System;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A row of the host's Category table as the lists show it.
	/// </summary>
	[Serializable]
	public class dorCategoryBase : dorBase
	{
		public int HQID { get; set; }
		public string Name { get; set; }
		public string Code { get; set; }
	}

	/// <summary>
	/// A whole row of Category.
	/// </summary>
	[Serializable]
	public class dorCategory : dorCategoryBase, ICategoryRecord
	{
		public int DepartmentID { get; set; }

		public ICategoryRecord GetRecord() { return this; }
	}

	/// <summary>
	/// A category as it travels between the bo and the ao class.
	/// </summary>
	[Serializable]
	public class doaCategory
	{
		public doaCategory(dorCategory rec)
		{
			this.REC = rec;
		}

		public dorCategory REC { get; private set; }
	}

	/// <summary>
	/// Outside data that CopyRecord brings into a category.
	/// </summary>
	[Serializable]
	public class recCategoryUpdate
	{
		public int HQID { get; set; }
		public string Name { get; set; }
		public string Code { get; set; }
	}

	/// <summary>
	/// Data access to Category.
	/// </summary>
	public class doCategory
	{
		public dorCategory Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorCategory>("SELECT * FROM Category WHERE ID = @ID", new SqlParamValue("@ID", id));
		}

		/// <summary>
		/// Inserts a new category or updates it; a new one's ID goes back into the record.
		/// </summary>
		public void Update(SqlDatabaseScope scope, doaCategory doa)
		{
			scope.Save("Category", doa.REC, "HQID", "DepartmentID", "Name", "Code");
		}

		public void Delete(SqlDatabaseScope scope, dorCategoryBase rec)
		{
			scope.Delete("Category", rec.ID);
		}
	}

	public static class doCategoryList
	{
		/// <summary>
		/// The categories (id 0) or the category of ID id, narrowed and ordered by the query.
		/// </summary>
		public static object Get(SqlDatabaseScope scope, rrTableQuery query, int id, string param)
		{
			return scope.SelectList<dorCategoryBase>("SELECT ID, HQID, Name, Code FROM Category WHERE @id = 0 OR ID = @id", query,
				new SqlParamValue("@id", id));
		}
	}

	/// <summary>
	/// The schema of Category: listed by name.
	/// </summary>
	public static class tsCategoryBase
	{
		public static rrTable Build()
		{
			return new rrTable(rhCategory.TableName, rhCategory.Field.Name);
		}
	}
}
