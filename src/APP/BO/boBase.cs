using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	internal static class Rights
	{
		/// <summary>
		/// Lets the access pass, or has the user's rights refuse it.
		/// </summary>
		internal static void Demand(IBusinessContext ctx, bool ok, AccessTokenType access)
		{
			if (!ok) ctx.Access.Deny(access);
		}
	}

	/// <summary>
	/// A business object for one kind of record: it reads records through its ao class and saves
	/// and deletes them. Reads ask for View, saves for New (a new record) or Update, and deletes
	/// for Delete access.
	/// </summary>
	public abstract class boBaseRecord<TBor, TDor, TAo>
		where TBor : borBase<TDor>
		where TDor : dorBase
		where TAo : aoBase
	{
		protected boBaseRecord(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = ctx;
		}

		public IBusinessContext Context { get; private set; }

		public virtual bool AccessOK(AccessTokenType access)
		{
			return true;
		}

		/// <summary>
		/// The ao class's record for the key, or null.
		/// </summary>
		protected object GetRecord(string key, string param)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.View), AccessTokenType.View);
			return this.Context.Proxy.Get(this.Context, typeof(TAo), key, param);
		}

		/// <summary>
		/// Checks, packs and saves the record, then takes back what the save returned.
		/// </summary>
		protected void UpdateCore(TBor bor)
		{
			this.PostCore(bor, String.Empty);
		}

		/// <summary>
		/// As UpdateCore, with the key the ao class is to act by.
		/// </summary>
		protected object PostCore(TBor bor, string key)
		{
			AccessTokenType access = bor.RecordState == DataRecState.New ? AccessTokenType.New : AccessTokenType.Update;
			Rights.Demand(this.Context, this.AccessOK(access), access);
			bor.BeforeUpdate();
			object data = bor.Extract(key);
			object result = this.Context.Proxy.Post(this.Context, typeof(TAo), data, key, null);
			if (result != null) bor.Synch(result, key);
			bor.Accept();
			return result;
		}

		protected void DeleteCore(TBor bor)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.Delete), AccessTokenType.Delete);
			this.Context.Proxy.Post(this.Context, typeof(TAo), bor.Record, ParamEncoder.EncodeKey(bor.ID), null);
		}

		/// <summary>
		/// The data a save would post, checked first when validate is set.
		/// </summary>
		protected object ExtractCore(TBor bor, bool validate, string key)
		{
			if (validate) bor.BeforeUpdate();
			return bor.Extract(key);
		}

		/// <summary>
		/// False for a record that is not saved yet: there is nothing to read back.
		/// </summary>
		protected bool ValidateResync(TBor bor)
		{
			return bor.RecordState != DataRecState.New;
		}
	}

	/// <summary>
	/// A business object that reads records of its ao class by key.
	/// </summary>
	public abstract class boBaseRecord<TAo> where TAo : aoBase
	{
		protected boBaseRecord(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = ctx;
		}

		public IBusinessContext Context { get; private set; }

		public virtual bool AccessOK(AccessTokenType access)
		{
			return true;
		}

		protected object GetRecord(string key, string param = null)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.View), AccessTokenType.View);
			return this.Context.Proxy.Get(this.Context, typeof(TAo), key, param);
		}
	}

	/// <summary>
	/// A business object that is not a record: settings, a process, a report source.
	/// </summary>
	public abstract class boBaseObject : INotifyPropertyChanged
	{
		protected boBaseObject(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = (BusinessContext)ctx;
		}

		public BusinessContext Context { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public virtual bool AccessOK(AccessTokenType access)
		{
			return true;
		}

		/// <summary>
		/// Tells listeners that a property changed; null means all.
		/// </summary>
		protected void NotifyChange(string name)
		{
			PropertyChangedEventHandler h = this.PropertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(name ?? String.Empty));
		}
	}

	/// <summary>
	/// A business object that calls its ao class directly. It keeps one changed flag per group of
	/// its data, so only the changed groups are saved. Posts ask for Update access.
	/// </summary>
	public abstract class boBaseObject<TAo> : boBaseObject where TAo : aoBase
	{
		private readonly HashSet<int> m_Changed = new HashSet<int>();

		protected boBaseObject(IBusinessContext ctx) : base(ctx)
		{
		}

		protected object BaseGet(string key, string param = null)
		{
			return this.Context.Proxy.Get(this.Context, typeof(TAo), key, param);
		}

		protected object BaseSelect(object query, object rec, string key, string param)
		{
			return this.Context.Proxy.Select(this.Context, typeof(TAo), query, rec, key, param);
		}

		protected object BasePost(object rec, string key, string param)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.Update), AccessTokenType.Update);
			return this.Context.Proxy.Post(this.Context, typeof(TAo), rec, key, param);
		}

		/// <summary>
		/// Posts on the calling thread (the worker's own), handing the ao the worker's cancel
		/// request and progress.
		/// </summary>
		protected object BasePostAsync(BackgroundWorker worker, object rec, object query, string param)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.Update), AccessTokenType.Update);
			return this.Context.Proxy.PostAsync(this.Context, typeof(TAo), rec, query, param, new Worker(worker));
		}

		protected void RegisterChange(int group, string name)
		{
			this.m_Changed.Add(group);
			this.NotifyChange(name);
		}

		protected bool GetDataStatus(int group)
		{
			return this.m_Changed.Contains(group);
		}

		protected void AcceptChanges()
		{
			this.m_Changed.Clear();
		}

		private sealed class Worker : IActionWorker
		{
			private readonly BackgroundWorker m_Worker;

			internal Worker(BackgroundWorker worker)
			{
				if (worker == null) throw new ArgumentNullException("worker");
				this.m_Worker = worker;
			}

			public bool CancellationPending { get { return this.m_Worker.CancellationPending; } }

			public void ReportProgress(int percent)
			{
				if (this.m_Worker.WorkerReportsProgress) this.m_Worker.ReportProgress(percent);
			}
		}
	}
}
