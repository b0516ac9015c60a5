using System;
using System.Collections.Generic;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// An entry of a lookup.
	/// </summary>
	public interface IDictionaryEntry
	{
		int ID { get; }
		string Code { get; }
		string Name { get; }
		bool Inactive { get; }
		bool IsValid { get; }
	}

	/// <summary>
	/// A lookup: its entries by ID and by code. ID 0 and a blank code give null; an unknown ID
	/// gives an inactive placeholder, an unknown code null.
	/// </summary>
	public interface IDictionary<T>
	{
		T this[int id] { get; }
		T this[string code] { get; }

		/// <summary>
		/// Column 0 is the entry's code, 1 its name; "" for ID 0.
		/// </summary>
		string GetText(int id, int column);
	}

	public delegate IDictionary<T> DictionaryResolver<T>() where T : lorBase;

	/// <summary>
	/// A lookup that a context loads once and keeps.
	/// </summary>
	public interface ILookupLoad
	{
		void Load();
	}

	public abstract class lorBase : IDictionaryEntry
	{
		public abstract int ID { get; }
		public abstract string Code { get; }
		public abstract string Name { get; }
		public virtual bool Inactive { get { return false; } }
		public bool IsValid { get { return !this.Inactive; } }
	}

	/// <summary>
	/// A lookup loaded from its ao class's select: HT holds the entries by ID, LS in list order.
	/// </summary>
	public abstract class loBase<TLor, TAo> : IDictionary<TLor>, ILookupLoad
		where TLor : lorBase
		where TAo : aoBase
	{
		protected Dictionary<int, TLor> HT = new Dictionary<int, TLor>();
		protected List<TLor> LS = new List<TLor>();

		protected loBase(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = ctx;
		}

		protected IBusinessContext Context { get; private set; }

		public virtual void Load()
		{
			this.HT.Clear();
			this.LS.Clear();
		}

		protected dynamic BaseSelect(string key = null, string param = null)
		{
			return this.Context.Proxy.Select(this.Context, typeof(TAo), null, null, key, param);
		}

		/// <summary>
		/// A placeholder for an ID or code that the lookup does not hold.
		/// </summary>
		protected abstract TLor CreateRec(int id, string code);

		public TLor this[int id]
		{
			get
			{
				if (id == 0) return null;
				TLor rec;
				return this.HT.TryGetValue(id, out rec) ? rec : this.CreateRec(id, null);
			}
		}

		public TLor this[string code]
		{
			get
			{
				if (String.IsNullOrEmpty(code)) return null;
				return this.LS.Find(r => String.Equals(r.Code, code, StringComparison.OrdinalIgnoreCase));
			}
		}

		public string GetText(int id, int column)
		{
			TLor rec = this[id];
			if (rec == null) return String.Empty;
			return (column == 0 ? rec.Code : rec.Name) ?? String.Empty;
		}
	}

	/// <summary>
	/// Resolves a record's lookup field through a lookup that it asks for on each use.
	/// </summary>
	public abstract class lomBase<T> where T : lorBase
	{
		private readonly DictionaryResolver<T> m_Resolver;
		private T m_Item;

		protected lomBase(DictionaryResolver<T> resolver)
		{
			if (resolver == null) throw new ArgumentNullException("resolver");
			this.m_Resolver = resolver;
		}

		protected IDictionary<T> Dictionary { get { return this.m_Resolver(); } }

		/// <summary>
		/// Keeps the entry of id, so its code and name show even once it is inactive.
		/// </summary>
		public void Build(int id)
		{
			this.m_Item = id == 0 ? null : this.Dictionary[id];
		}

		/// <summary>
		/// Keeps the entry and returns its ID, 0 for none.
		/// </summary>
		public int Load(T item)
		{
			this.m_Item = item;
			return item == null ? 0 : item.ID;
		}

		public string GetCode(int id)
		{
			T rec = this.Find(id);
			return rec == null ? String.Empty : rec.Code ?? String.Empty;
		}

		public string GetName(int id)
		{
			T rec = this.Find(id);
			return rec == null ? String.Empty : rec.Name ?? String.Empty;
		}

		private T Find(int id)
		{
			if (id == 0) return null;
			if (this.m_Item != null && this.m_Item.ID == id) return this.m_Item;
			return this.Dictionary[id];
		}
	}
}
