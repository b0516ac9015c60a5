using System;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A row of the host's Department table as the lists show it.
	/// </summary>
	[Serializable]
	public class dorDepartmentBase : dorBase
	{
		public int HQID { get; set; }
		public string Name { get; set; }
		public string Code { get; set; }
	}

	/// <summary>
	/// A whole row of Department.
	/// </summary>
	[Serializable]
	public class dorDepartment : dorDepartmentBase, IDepartmentRecord
	{
		public IDepartmentRecord GetRecord() { return this; }
	}

	/// <summary>
	/// A department as it travels between the bo and the ao class.
	/// </summary>
	[Serializable]
	public class doaDepartment
	{
		public doaDepartment(dorDepartment rec)
		{
			this.REC = rec;
		}

		public dorDepartment REC { get; private set; }
	}

	/// <summary>
	/// Outside data that CopyRecord brings into a department.
	/// </summary>
	[Serializable]
	public class recDepartmentUpdate
	{
		public int HQID { get; set; }
		public string Name { get; set; }
		public string Code { get; set; }
	}

	/// <summary>
	/// Data access to Department.
	/// </summary>
	public class doDepartment
	{
		public dorDepartment Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorDepartment>("SELECT * FROM Department WHERE ID = @ID", new SqlParamValue("@ID", id));
		}

		/// <summary>
		/// Inserts a new department or updates it; a new one's ID goes back into the record.
		/// </summary>
		public void Update(SqlDatabaseScope scope, doaDepartment doa)
		{
			scope.Save("Department", doa.REC, "HQID", "Name", "Code");
		}

		public void Delete(SqlDatabaseScope scope, dorDepartmentBase rec)
		{
			scope.Delete("Department", rec.ID);
		}
	}

	public static class doDepartmentList
	{
		/// <summary>
		/// The departments (id 0) or the department of ID id, narrowed and ordered by the query.
		/// </summary>
		public static object Get(SqlDatabaseScope scope, rrTableQuery query, int id, string param)
		{
			return scope.SelectList<dorDepartmentBase>("SELECT ID, HQID, Name, Code FROM Department WHERE @id = 0 OR ID = @id", query,
				new SqlParamValue("@id", id));
		}
	}

	/// <summary>
	/// The schema of Department: listed by name.
	/// </summary>
	public static class tsDepartmentBase
	{
		public static rrTable Build()
		{
			return new rrTable(rhDepartment.TableName, rhDepartment.Field.Name);
		}
	}
}
