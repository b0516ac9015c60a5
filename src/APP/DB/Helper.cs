using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// Look-ups and checks that the ao classes run on a scope. Table and column names come from
	/// the code; values travel as parameters.
	/// </summary>
	public static class Helper
	{
		/// <summary>
		/// The key of the first row whose search column equals the value, or 0.
		/// </summary>
		public static int FindRecordKeyExact(this SqlDatabaseScope scope, string table, string keyColumn, string value, string searchColumn)
		{
			object v = scope.ExecuteScalar(String.Format("SELECT [{0}] FROM [{1}] WHERE [{2}] = @v ORDER BY [{2}], [{0}] LIMIT 1", keyColumn, table, searchColumn),
				new SqlParamValue("@v", value));
			return v == null ? 0 : Convert.ToInt32(v);
		}

		/// <summary>
		/// The key of the first row, in search-column order, whose search column starts with the value, or 0.
		/// </summary>
		public static int FindRecordKeyLoose(this SqlDatabaseScope scope, string table, string keyColumn, string value, string searchColumn)
		{
			object v = scope.ExecuteScalar(String.Format("SELECT [{0}] FROM [{1}] WHERE [{2}] LIKE @v || '%' ORDER BY [{2}], [{0}] LIMIT 1", keyColumn, table, searchColumn),
				new SqlParamValue("@v", value));
			return v == null ? 0 : Convert.ToInt32(v);
		}

		/// <summary>
		/// Refuses a value that another row (ID other than id) holds in the column.
		/// </summary>
		public static void TestUniqueCode(this SqlDatabaseScope scope, string table, string column, string caption, string value, int id, string extraFilter = null)
		{
			string sql = String.Format("SELECT COUNT(*) FROM [{0}] WHERE [{1}] = @v AND ID <> @id", table, column);
			if (!String.IsNullOrEmpty(extraFilter)) sql += " AND (" + extraFilter + ")";
			if (Convert.ToInt32(scope.ExecuteScalar(sql, new SqlParamValue("@v", value), new SqlParamValue("@id", id))) > 0)
				throw new ValidationException(ResAppText.ValueNotUnique(caption, value));
		}

		/// <summary>
		/// True when no row of the table holds the id in any of the columns: the record is free to go.
		/// </summary>
		public static bool CheckTableRelation(this SqlDatabaseScope scope, string table, string filter, int id, params string[] columns)
		{
			string sql = String.Format("SELECT COUNT(*) FROM [{0}] WHERE ({1})", table,
				String.Join(" OR ", Array.ConvertAll(columns, c => "[" + c + "] = @id")));
			if (!String.IsNullOrEmpty(filter)) sql += " AND (" + filter + ")";
			return Convert.ToInt32(scope.ExecuteScalar(sql, new SqlParamValue("@id", id))) == 0;
		}

		/// <summary>
		/// Refuses the delete of a record that another table uses.
		/// </summary>
		public static void ErrorTableRelation(string table, string code, string referencingTable)
		{
			throw new ValidationException(ResAppText.ValueInUse(table, code, referencingTable));
		}

		public static bool TableExists(this SqlDatabaseScope scope, string table)
		{
			return Convert.ToInt32(scope.ExecuteScalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @t COLLATE NOCASE",
				new SqlParamValue("@t", table))) > 0;
		}

		/// <summary>
		/// True when a row of the table has all the given column values.
		/// </summary>
		public static bool CheckRecordExists(this SqlDatabaseScope scope, string table, params SqlParamValue[] where)
		{
			List<SqlParamValue> ps = new List<SqlParamValue>();
			List<string> conds = new List<string>();
			foreach (SqlParamValue w in where)
			{
				conds.Add(String.Format("[{0}] = @w{1}", w.Name.TrimStart('@'), ps.Count));
				ps.Add(new SqlParamValue("@w" + ps.Count, w.Value));
			}
			string sql = String.Format("SELECT COUNT(*) FROM [{0}]", table);
			if (conds.Count > 0) sql += " WHERE " + String.Join(" AND ", conds);
			return Convert.ToInt32(scope.ExecuteScalar(sql, ps.ToArray())) > 0;
		}

		/// <summary>
		/// The next number of the series; "" when the series is missing or inactive.
		/// </summary>
		public static string GetNextNumber(this SqlDatabaseScope scope, int seriesID)
		{
			return doNumberSeries.Next(scope, seriesID);
		}
	}
}
