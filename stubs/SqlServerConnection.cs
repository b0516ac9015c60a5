// Stand-in for SQL Server: the code was written for a SQL Server database, which cannot run
// here. This connection plays the server's part over SQLite (Microsoft.Data.Sqlite): it takes
// SQL Server session SET options (such as SET ARITHABORT ON) as no-ops, and passes every other
// statement, with its parameters, through to SQLite unchanged.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace MELDADEX.APP.DB
{
	public sealed class SqlServerConnection : IDisposable
	{
		private static readonly Regex SessionOption = new Regex(@"^\s*SET\s+[A-Z_]+\s+(ON|OFF)\s*;?\s*$", RegexOptions.IgnoreCase);

		private readonly SqliteConnection connection;
		private SqliteTransaction transaction;

		public SqlServerConnection(string connectionString)
		{
			this.connection = new SqliteConnection(connectionString);
			this.connection.Open();
		}

		public bool InTransaction { get { return this.transaction != null; } }

		public void BeginTransaction() { this.transaction = this.connection.BeginTransaction(); }

		public void Commit() { this.transaction.Commit(); this.End(); }

		public void Rollback() { this.transaction.Rollback(); this.End(); }

		private void End() { this.transaction.Dispose(); this.transaction = null; }

		public int ExecuteNonQuery(string sql, IEnumerable<SqlParamValue> ps)
		{
			if (SessionOption.IsMatch(sql)) return -1;
			using (SqliteCommand cmd = this.Command(sql, ps)) return cmd.ExecuteNonQuery();
		}

		public object ExecuteScalar(string sql, IEnumerable<SqlParamValue> ps)
		{
			using (SqliteCommand cmd = this.Command(sql, ps)) return cmd.ExecuteScalar();
		}

		public List<T> ExecuteReader<T>(string sql, IEnumerable<SqlParamValue> ps, Func<SqliteDataReader, T> read)
		{
			List<T> rows = new List<T>();
			using (SqliteCommand cmd = this.Command(sql, ps))
			using (SqliteDataReader r = cmd.ExecuteReader())
				while (r.Read()) rows.Add(read(r));
			return rows;
		}

		private SqliteCommand Command(string sql, IEnumerable<SqlParamValue> ps)
		{
			SqliteCommand cmd = this.connection.CreateCommand();
			cmd.CommandText = sql;
			cmd.Transaction = this.transaction;
			if (ps != null)
				foreach (SqlParamValue p in ps)
					cmd.Parameters.AddWithValue(p.Name.StartsWith("@") ? p.Name : "@" + p.Name, p.DbValue);
			return cmd;
		}

		public void Dispose()
		{
			if (this.transaction != null) this.Rollback();
			this.connection.Dispose();
		}
	}
}
