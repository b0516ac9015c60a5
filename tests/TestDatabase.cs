using System;
using System.IO;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELDADEX.RMS.AR.BO.Tests
{
	/// <summary>
	/// A fresh database in a temporary file, made current for the session, and a context for a
	/// user at store 1.
	/// </summary>
	public sealed class TestDatabase : IDisposable
	{
		private readonly string m_File = Path.Combine(Path.GetTempPath(), "ar-test-" + Guid.NewGuid().ToString("N") + ".db");

		public TestDatabase()
		{
			AppSettings.Database = new DatabaseSettings { ConnectionString = SqlDatabase.Create(this.m_File) };
			ApplicationSession.Configuration = new SessionConfiguration { StoreID = 1 };
			this.Context = this.NewContext(UserAccess.AllRights);
		}

		public BusinessContext Context { get; private set; }

		public BusinessContext NewContext(params string[] rights)
		{
			return new BusinessContext(new UserAccess(7, rights));
		}

		public void Dispose()
		{
			this.Context.Dispose();
			File.Delete(this.m_File);
		}
	}
}
