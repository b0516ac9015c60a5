using System;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// A connection of its own to a context's database, for work that keeps state on the
	/// connection (a temporary table). It reads what is committed.
	/// </summary>
	public sealed class SqlDatabaseConnection : IDisposable
	{
		private readonly SqlDatabase m_Database;

		internal SqlDatabaseConnection(string connectionString)
		{
			this.m_Database = new SqlDatabase(connectionString);
		}

		/// <summary>
		/// The scope that reads and writes on this connection.
		/// </summary>
		public SqlDatabaseScope Scope { get { return this.m_Database.DefaultScope; } }

		public void Dispose()
		{
			this.m_Database.Dispose();
		}
	}
}
