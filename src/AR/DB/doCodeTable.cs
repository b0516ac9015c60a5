using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// Data access to a code table of the add-in: its rows by ID, listed in the query's order.
	/// </summary>
	public abstract class doCodeTable<T> where T : dorBase, new()
	{
		private readonly string m_Table;
		private readonly string[] m_Columns;

		protected doCodeTable(string table, params string[] columns)
		{
			this.m_Table = table;
			this.m_Columns = columns;
		}

		/// <summary>
		/// The rows (key 0) or the row of ID key, narrowed and ordered by the query.
		/// </summary>
		public object GetList(SqlDatabaseScope scope, rrTableQuery query, int key, string param)
		{
			return scope.SelectList<T>("SELECT * FROM [" + this.m_Table + "] WHERE @key = 0 OR ID = @key", query,
				new SqlParamValue("@key", key));
		}

		public T Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<T>("SELECT * FROM [" + this.m_Table + "] WHERE ID = @ID", new SqlParamValue("@ID", id));
		}

		/// <summary>
		/// Inserts a new row or updates the row; a new row's ID goes back into the record.
		/// </summary>
		public void Update(SqlDatabaseScope scope, T dor)
		{
			scope.Save(this.m_Table, dor, this.m_Columns);
		}

		public void Delete(SqlDatabaseScope scope, T dor)
		{
			scope.Delete(this.m_Table, dor.ID);
		}
	}
}
