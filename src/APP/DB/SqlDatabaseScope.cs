using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// A unit of database work. A read scope only reads. A transaction scope commits with Commit;
	/// disposed without it, it rolls back, or, when it joined an open transaction, dooms that
	/// transaction, so nothing of it is kept.
	/// </summary>
	public class SqlDatabaseScope : IDisposable
	{
		internal enum ScopeKind { Read, Owner, Joined }

		private readonly SqlDatabase m_Database;
		private readonly ScopeKind m_Kind;
		private bool m_Done;

		internal SqlDatabaseScope(SqlDatabase database, ScopeKind kind)
		{
			this.m_Database = database;
			this.m_Kind = kind;
		}

		private SqlServerConnection Connection { get { return this.m_Database.Connection; } }

		public void Commit()
		{
			if (this.m_Done || this.m_Kind == ScopeKind.Read) return;
			this.m_Done = true;
			if (this.m_Kind == ScopeKind.Owner) this.m_Database.Commit();
		}

		public void Dispose()
		{
			if (this.m_Done || this.m_Kind == ScopeKind.Read) return;
			this.m_Done = true;
			if (this.m_Kind == ScopeKind.Owner) this.m_Database.Rollback();
			else this.m_Database.Doom();
		}

		#region Statements

		public int ExecuteNonQuery(CommandType type, string sql)
		{
			return this.Connection.ExecuteNonQuery(sql, null);
		}

		public int Execute(string sql, params SqlParamValue[] ps)
		{
			return this.Connection.ExecuteNonQuery(sql, ps);
		}

		public object ExecuteScalar(string sql, params SqlParamValue[] ps)
		{
			object v = this.Connection.ExecuteScalar(sql, ps);
			return v == DBNull.Value ? null : v;
		}

		/// <summary>
		/// The rows of a select, each read into a new T by column name.
		/// </summary>
		public List<T> Select<T>(string sql, params SqlParamValue[] ps) where T : new()
		{
			return this.Connection.ExecuteReader(sql, ps, DataMap.Read<T>);
		}

		/// <summary>
		/// The first row of a select, or null.
		/// </summary>
		public T SelectOne<T>(string sql, params SqlParamValue[] ps) where T : class, new()
		{
			List<T> rows = this.Select<T>(sql, ps);
			return rows.Count == 0 ? null : rows[0];
		}

		/// <summary>
		/// One page of a select, narrowed by the query's filters and ordered by its sort order
		/// (else by the table's key column). A filter for an empty text matches NULL too.
		/// </summary>
		public dolRecord<T> SelectList<T>(string sql, rrTableQuery query, params SqlParamValue[] ps) where T : new()
		{
			List<SqlParamValue> all = new List<SqlParamValue>(ps);
			StringBuilder from = new StringBuilder("FROM (").Append(sql).Append(") AS Q");
			List<string> where = new List<string>();
			string order = null;
			int size = 0, page = 0;
			if (query != null)
			{
				if (query.SystFilters != null)
					foreach (rrFilterConditionSql f in query.SystFilters)
					{
						string c = String.Format("[{0}] IS NULL", f.Field);
						if (f.Operator != rrFilterComparisionOperator.IsNull && f.Value != null)
						{
							c = String.Format("".Equals(f.Value) ? "([{0}] = @f{1} OR [{0}] IS NULL)" : "[{0}] = @f{1}", f.Field, all.Count);
							all.Add(new SqlParamValue("@f" + all.Count, f.Value));
						}
						where.Add(f.LogicalNot ? "NOT (" + c + ")" : c);
					}
				if (!String.IsNullOrEmpty(query.Parameter))
					foreach (string part in query.Parameter.Split(';'))
					{
						string[] kv = part.Split(':');
						if (kv.Length != 2) continue;
						where.Add(String.Format("[{0}] = @f{1}", kv[0].Trim(), all.Count));
						all.Add(new SqlParamValue("@f" + all.Count, kv[1].Trim()));
					}
				if (query.SortOrder != null && query.SortOrder.Length > 0)
					order = String.Join(", ", Array.ConvertAll(query.SortOrder, e => "[" + e.Field + "]"));
				else if (query.Table != null && !String.IsNullOrEmpty(query.Table.KeyField))
					order = "[" + query.Table.KeyField + "]";
				size = query.PageSize;
				page = query.Page;
			}
			if (where.Count > 0) from.Append(" WHERE ").Append(String.Join(" AND ", where));
			SqlParamValue[] args = all.ToArray();

			dolRecord<T> dol = new dolRecord<T>();
			StringBuilder text = new StringBuilder("SELECT * ").Append(from);
			if (order != null) text.Append(" ORDER BY ").Append(order);
			if (size > 0)
			{
				int rows = Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) " + from, args));
				dol.Pages = (rows + size - 1) / size;
				text.Append(String.Format(" LIMIT {0} OFFSET {1}", size, page * size));
				dol.CurrentPage = page;
			}
			dol.List = this.Select<T>(text.ToString(), args).ToArray();
			if (size == 0) dol.Pages = dol.List.Length == 0 ? 0 : 1;
			return dol;
		}

		#endregion

		#region Records

		/// <summary>
		/// Writes a record's columns: a new record is inserted and gets its ID, any other is
		/// updated by ID.
		/// </summary>
		public void Save(string table, dorBase rec, params string[] columns)
		{
			if (rec.RecState == DataRecState.New) rec.ID = this.Insert(table, rec, columns);
			else this.Update(table, rec, columns);
		}

		/// <summary>
		/// Inserts the object's values of the columns and returns the new row's ID.
		/// </summary>
		public int Insert(string table, object rec, params string[] columns)
		{
			SqlParamValue[] ps = Array.ConvertAll(columns, c => new SqlParamValue("@" + c, DataMap.GetValue(rec, c)));
			this.Execute(String.Format("INSERT INTO [{0}] ([{1}]) VALUES ({2})", table,
				String.Join("], [", columns), String.Join(", ", Array.ConvertAll(columns, c => "@" + c))), ps);
			return Convert.ToInt32(this.ExecuteScalar("SELECT last_insert_rowid()"));
		}

		/// <summary>
		/// Updates the row whose ID is the record's ID.
		/// </summary>
		public void Update(string table, dorBase rec, params string[] columns)
		{
			List<SqlParamValue> ps = new List<SqlParamValue>(Array.ConvertAll(columns, c => new SqlParamValue("@" + c, DataMap.GetValue(rec, c))));
			ps.Add(new SqlParamValue("@ID", rec.ID));
			this.Execute(String.Format("UPDATE [{0}] SET {1} WHERE ID = @ID", table,
				String.Join(", ", Array.ConvertAll(columns, c => "[" + c + "] = @" + c))), ps.ToArray());
		}

		public void Delete(string table, int id)
		{
			this.Execute(String.Format("DELETE FROM [{0}] WHERE ID = @ID", table), new SqlParamValue("@ID", id));
		}

		#endregion
	}
}
