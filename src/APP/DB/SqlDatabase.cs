using System;
using System.IO;
using System.Reflection;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// A context's database: one connection, opened on first use, and the transaction that is
	/// open on it. A scope begun while a transaction is open joins it.
	/// </summary>
	public sealed class SqlDatabase : IDisposable
	{
		private readonly string m_ConnectionString;
		private SqlServerConnection m_Connection;
		private SqlDatabaseScope m_Owner;
		private bool m_Doomed;

		public SqlDatabase(string connectionString)
		{
			if (String.IsNullOrEmpty(connectionString)) throw new ArgumentNullException("connectionString");
			this.m_ConnectionString = connectionString;
		}

		public string ConnectionString { get { return this.m_ConnectionString; } }

		internal SqlServerConnection Connection
		{
			get
			{
				if (this.m_Connection == null) this.m_Connection = new SqlServerConnection(this.m_ConnectionString);
				return this.m_Connection;
			}
		}

		/// <summary>
		/// A scope for reads; inside a transaction it reads the transaction's own changes.
		/// Disposing it does nothing.
		/// </summary>
		public SqlDatabaseScope DefaultScope
		{
			get { return new SqlDatabaseScope(this, SqlDatabaseScope.ScopeKind.Read); }
		}

		/// <summary>
		/// Opens a transaction, or joins the one that is open.
		/// </summary>
		public SqlDatabaseScope BeginTran()
		{
			if (this.m_Owner != null) return new SqlDatabaseScope(this, SqlDatabaseScope.ScopeKind.Joined);
			this.Connection.BeginTransaction();
			this.m_Doomed = false;
			this.m_Owner = new SqlDatabaseScope(this, SqlDatabaseScope.ScopeKind.Owner);
			return this.m_Owner;
		}

		internal void Commit()
		{
			this.m_Owner = null;
			if (this.m_Doomed)
			{
				this.Connection.Rollback();
				throw new InvalidOperationException("The transaction was rolled back: an inner scope ended without commit.");
			}
			this.Connection.Commit();
		}

		internal void Rollback()
		{
			this.m_Owner = null;
			this.Connection.Rollback();
		}

		internal void Doom() { this.m_Doomed = true; }

		/// <summary>
		/// Opens a connection of its own to the same database.
		/// </summary>
		public SqlDatabaseConnection OpenConnection()
		{
			return new SqlDatabaseConnection(this.m_ConnectionString);
		}

		public void Dispose()
		{
			if (this.m_Connection != null) this.m_Connection.Dispose();
			this.m_Connection = null;
			this.m_Owner = null;
		}

		/// <summary>
		/// Makes a new database in the file: the AR tables from the library's script, then the
		/// host program's tables. Returns its connection string.
		/// </summary>
		public static string Create(string file)
		{
			if (File.Exists(file)) throw new IOException(String.Format("{0} exists already.", file));
			string cs = "Data Source=" + file;
			using (SqlServerConnection cn = new SqlServerConnection(cs))
			{
				cn.ExecuteNonQuery(Script("AR.sql"), null);
				cn.ExecuteNonQuery(Script("Host.sql"), null);
			}
			return cs;
		}

		private static string Script(string name)
		{
			using (Stream s = typeof(SqlDatabase).Assembly.GetManifestResourceStream(name))
			using (StreamReader r = new StreamReader(s))
				return r.ReadToEnd();
		}
	}
}
