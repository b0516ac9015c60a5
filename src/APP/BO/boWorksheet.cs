using System;
using System.ComponentModel;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// A worksheet: rows selected through the ao class, edited, then posted one by one and taken
	/// off the sheet. Selects ask for List access, posts for Update access.
	/// </summary>
	public abstract class boBaseWorksheet<TBor, TDor, TAo>
		where TBor : borBase<TDor>
		where TDor : dorBase
		where TAo : aoBase
	{
		private readonly BindingList<TBor> m_List = new BindingList<TBor>();
		protected readonly WorksheetProxy _proxy = new WorksheetProxy();

		protected boBaseWorksheet(IBusinessContext ctx)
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
		/// The rows, for binding; it tells of changes unless they are suppressed.
		/// </summary>
		public IBindingList List { get { return this.m_List; } }

		public int Count { get { return this.m_List.Count; } }
		public TBor this[int index] { get { return this.m_List[index]; } }

		protected object BaseSelect(object query, object rec, string key, string param)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.List), AccessTokenType.List);
			return this.Context.Proxy.Select(this.Context, typeof(TAo), query, rec, key, param);
		}

		protected object BasePost(object rec, string key, string param)
		{
			Rights.Demand(this.Context, this.AccessOK(AccessTokenType.Update), AccessTokenType.Update);
			return this.Context.Proxy.Post(this.Context, typeof(TAo), rec, key, param);
		}

		/// <summary>
		/// Adds the row; its addition is told only with notify set (and while not suppressed).
		/// </summary>
		protected void LoadItem(TBor item, bool notify)
		{
			bool raise = this.m_List.RaiseListChangedEvents;
			this.m_List.RaiseListChangedEvents = raise && notify;
			this.m_List.Add(item);
			this.m_List.RaiseListChangedEvents = raise;
		}

		/// <summary>
		/// Takes row index off the sheet; the next row moves into its place.
		/// </summary>
		protected void ClearItem(int index)
		{
			this.m_List.RemoveAt(index);
		}

		protected void ClearItems()
		{
			this.m_List.Clear();
		}

		protected void SuppressNotification()
		{
			this.m_List.RaiseListChangedEvents = false;
		}

		/// <summary>
		/// Tells again of changes, starting with a reset for those that went untold.
		/// </summary>
		protected void ResumeNotification()
		{
			this.m_List.RaiseListChangedEvents = true;
			this.m_List.ResetBindings();
		}

		/// <summary>
		/// Packs a row into the record its ao class posts.
		/// </summary>
		protected sealed class WorksheetProxy
		{
			public object Pack(TBor bor)
			{
				return bor.Extract(null);
			}
		}
	}

	/// <summary>
	/// The options of a process, set before it runs; each change is told to the listeners.
	/// </summary>
	public abstract class bodBase : INotifyPropertyChanged
	{
		protected bodBase()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RegisterChange(string field)
		{
			PropertyChangedEventHandler h = this.PropertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(field ?? String.Empty));
		}
	}
}
