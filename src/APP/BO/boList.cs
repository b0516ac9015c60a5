using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// A list of business records selected through the ao class; its View holds the query.
	/// </summary>
	public abstract class boListBase<TBor, TDor, TAo> : IEnumerable<TBor>
		where TDor : dorBase
		where TAo : aoBase
	{
		private rrTableView m_View;
		protected BindingList<TBor> _list = new BindingList<TBor>();

		protected boListBase(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = ctx;
		}

		public IBusinessContext Context { get; private set; }

		public virtual bool AccessOK(AccessTokenType access)
		{
			return true;
		}

		protected abstract rrTable GetTable();

		public abstract void Load(int page);

		public rrTableView View
		{
			get
			{
				if (this.m_View == null) this.m_View = new rrTableView(this.GetTable());
				return this.m_View;
			}
		}

		public int Count { get { return this._list.Count; } }
		public TBor this[int index] { get { return this._list[index]; } }
		public int Pages { get; private set; }
		public int CurrentPage { get; private set; }

		/// <summary>
		/// Selects through the ao class; an int key goes encoded.
		/// </summary>
		protected dolRecord<TDor> GetList(object query, object rec, object key, string param = null)
		{
			string k = key is int ? ParamEncoder.EncodeKey((int)key) : (string)key;
			return (dolRecord<TDor>)this.Context.Proxy.Select(this.Context, typeof(TAo), query, rec, k, param);
		}

		protected void UpdateState(int pages, int currentPage)
		{
			this.Pages = pages;
			this.CurrentPage = currentPage;
		}

		public IEnumerator<TBor> GetEnumerator() { return this._list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
	}

	/// <summary>
	/// A list of read-only rows. Load asks for List access, Delete for Delete access.
	/// </summary>
	public abstract class boListView<TBor, TDor, TAo> : boListBase<TBor, TDor, TAo>
		where TBor : borBaseRO<TDor>
		where TDor : dorBase
		where TAo : aoBase
	{
		protected boListView(IBusinessContext ctx) : base(ctx)
		{
		}

		protected abstract TBor CreateRec(TDor dor);

		/// <summary>
		/// The rows of one record (id), or of the whole view (id 0, keyed by the view's BaseFilter).
		/// </summary>
		protected virtual dolRecord<TDor> SelectRec(int id, string param)
		{
			return this.GetList(this.View.Query, null, id == 0 ? (object)this.View.BaseFilter : id, param);
		}

		public override void Load(int page)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.List), AccessTokenType.List);
			this.View.Query.BaseFilter = this.View.BaseFilter;
			this.View.Query.Page = page;
			dolRecord<TDor> dol = this.SelectRec(0, null);
			this._list.RaiseListChangedEvents = false;
			this._list.Clear();
			if (dol != null && dol.List != null)
				foreach (TDor dor in dol.List) this._list.Add(this.CreateRec(dor));
			this._list.RaiseListChangedEvents = true;
			this._list.ResetBindings();
			this.UpdateState(dol == null ? 0 : dol.Pages, dol == null ? page : dol.CurrentPage);
		}

		/// <summary>
		/// Posts the record as a save and returns what the ao class gave back, or null.
		/// </summary>
		protected TDor PostRecord(TDor rec)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.Update), AccessTokenType.Update);
			return this.Context.Proxy.Post(this.Context, typeof(TAo), rec, String.Empty, null) as TDor;
		}

		public void Delete(TBor bor)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.Delete), AccessTokenType.Delete);
			this.Context.Proxy.Post(this.Context, typeof(TAo), bor.Record, ParamEncoder.EncodeKey(bor.ID), null);
			int i = this.IndexOf(bor);
			if (i >= 0) this._list.RemoveAt(i);
			this.OnListChanged();
		}

		/// <summary>
		/// The row of the record: the same object, or a row read with the same ID.
		/// </summary>
		private protected int IndexOf(TBor bor)
		{
			for (int i = 0; i < this._list.Count; i++)
				if (this._list[i] == bor || this._list[i].ID == bor.ID) return i;
			return -1;
		}

		/// <summary>
		/// Reads the row again; false when it is gone.
		/// </summary>
		public bool Resync(TBor bor)
		{
			dolRecord<TDor> dol = this.SelectRec(bor.ID, null);
			if (dol == null || dol.List == null || dol.List.Length == 0) return false;
			bor.Reload(dol.List[0]);
			return true;
		}

		private protected virtual void OnListChanged()
		{
		}
	}

	/// <summary>
	/// A list whose rows are edited and saved one by one. Update asks for Update access.
	/// </summary>
	public abstract class boListEdit<TBor, TDor, TAo> : boListView<TBor, TDor, TAo>
		where TBor : borBase<TDor>
		where TDor : dorBase
		where TAo : aoBase
	{
		protected boListEdit(IBusinessContext ctx) : base(ctx)
		{
		}

		public IBindingList List { get { return this._list; } }

		/// <summary>
		/// Called after each save or delete.
		/// </summary>
		protected virtual void ListChanged()
		{
		}

		private protected override void OnListChanged()
		{
			this.ListChanged();
		}

		protected TDor GetRecord(string key, string param)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.View), AccessTokenType.View);
			return (TDor)this.Context.Proxy.Get(this.Context, typeof(TAo), key, param);
		}

		/// <summary>
		/// Checks and saves the row, takes back the saved record and keeps the row in the list.
		/// </summary>
		public void Update(TBor bor)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.Update), AccessTokenType.Update);
			bor.BeforeUpdate();
			object result = this.Context.Proxy.Post(this.Context, typeof(TAo), bor.Extract(null), String.Empty, null);
			if (result != null) bor.Synch(result, null);
			bor.Accept();
			int i = this.IndexOf(bor);
			if (i < 0) this._list.Add(bor); else this._list[i] = bor;
			this.ListChanged();
		}
	}
}

namespace MELDADEX.APP.BO
{
	public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);

	/// <summary>
	/// Tells which field of a row changed.
	/// </summary>
	public class FieldChangedEventArgs : EventArgs
	{
		public FieldChangedEventArgs(string fieldName)
		{
			this.FieldName = fieldName;
		}

		public string FieldName { get; private set; }
	}

	/// <summary>
	/// The rows a record owns (e.g. the detail lines of an entry), saved with it.
	/// </summary>
	public abstract class bocBase<TBor, TDor> : IEnumerable<TBor>
		where TBor : borBase<TDor>
		where TDor : dorBase
	{
		private readonly BindingList<TBor> m_List = new BindingList<TBor>();

		protected bocBase()
		{
		}

		public IBindingList List { get { return this.m_List; } }

		/// <summary>
		/// The records of all rows, or only of the rows changed since they were read.
		/// </summary>
		protected TDor[] Pack(bool all)
		{
			List<TDor> recs = new List<TDor>();
			foreach (TBor bor in this.m_List)
				if (all || bor.HasChanges()) recs.Add(bor.Record);
			return recs.ToArray();
		}

		protected void AddCore(TBor bor)
		{
			this.m_List.Add(bor);
		}

		protected void DeleteCore(TBor bor)
		{
			this.m_List.Remove(bor);
		}

		public virtual bool HasChanges()
		{
			foreach (TBor bor in this.m_List)
				if (bor.HasChanges()) return true;
			return false;
		}

		public IEnumerator<TBor> GetEnumerator() { return this.m_List.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
	}
}
