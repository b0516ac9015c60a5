using System;

namespace MELDADEX.APP.BO
{
	public interface IActionGet
	{
		object Get(string key, string param);
	}

	public interface IActionSelect
	{
		object Select(object query, object rec, string key, string param);
	}

	public interface IActionPost
	{
		object Post(object rec, string key, string param);
	}

	public interface IActionPostAsync
	{
		object PostAsync(object rec, object query, string param, IActionWorker worker);
	}

	/// <summary>
	/// The background worker that a long post runs on: its cancel request and its progress.
	/// </summary>
	public interface IActionWorker
	{
		bool CancellationPending { get; }
		void ReportProgress(int percent);
	}

	/// <summary>
	/// Calls the ao classes in process: each call makes the ao with the context and hands the
	/// result back unchanged.
	/// </summary>
	public class ActionProxy
	{
		public object Get(IBusinessContext ctx, Type aoType, string key, string param)
		{
			return ((IActionGet)Create(ctx, aoType)).Get(key, param);
		}

		public object Select(IBusinessContext ctx, Type aoType, object query, object rec, string key, string param)
		{
			return ((IActionSelect)Create(ctx, aoType)).Select(query, rec, key, param);
		}

		public object Post(IBusinessContext ctx, Type aoType, object rec, string key, string param)
		{
			return ((IActionPost)Create(ctx, aoType)).Post(rec, key, param);
		}

		public object PostAsync(IBusinessContext ctx, Type aoType, object rec, object query, string param, IActionWorker worker)
		{
			return ((IActionPostAsync)Create(ctx, aoType)).PostAsync(rec, query, param, worker);
		}

		private static aoBase Create(IBusinessContext ctx, Type aoType)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			return (aoBase)Activator.CreateInstance(aoType, ctx);
		}
	}

	/// <summary>
	/// The server side of a business object: it reads and writes the database.
	/// </summary>
	public abstract class aoBase
	{
		protected aoBase(ISessionContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = (IBusinessContext)ctx;
		}

		protected IBusinessContext Context { get; private set; }

		private DB.SqlDatabase Database { get { return ((BusinessContext)this.Context).Database; } }

		/// <summary>
		/// The scope to read with; inside an open transaction it sees that transaction's changes.
		/// </summary>
		protected DB.SqlDatabaseScope DefaultScope { get { return this.Database.DefaultScope; } }

		/// <summary>
		/// Opens a transaction. While one is open, ambient or not, a new scope joins it, so a
		/// post made inside another post commits or rolls back with it.
		/// </summary>
		protected DB.SqlDatabaseScope BeginTran(bool ambient = false)
		{
			return this.Database.BeginTran();
		}

		/// <summary>
		/// A connection of its own, disposed by the caller.
		/// </summary>
		protected DB.SqlDatabaseConnection OpenConnection()
		{
			return this.Database.OpenConnection();
		}

		protected T DataAccess<T>() where T : class, new()
		{
			return new T();
		}
	}
}
