using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// What an ao class is made with.
	/// </summary>
	public interface ISessionContext
	{
	}

	/// <summary>
	/// A user's session with the business objects: the proxy to the ao classes, the user's
	/// rights, and the caches of table schemas, settings and lookups.
	/// </summary>
	public interface IBusinessContext : ISessionContext
	{
		ActionProxy Proxy { get; }
		ContextTableSchema TableSchema { get; }
		UserAccess Access { get; }
		ContextStorage Storage { get; }
		ContextDictionary Dictionary { get; }
		ContextDescriptor Descriptor { get; }
	}

	/// <summary>
	/// A business context for one user over the database that AppSettings.Database names.
	/// </summary>
	public class BusinessContext : IBusinessContext, IDisposable
	{
		private readonly Dictionary<Type, bdoBase> m_Objects = new Dictionary<Type, bdoBase>();

		public BusinessContext(UserAccess access) : this(access, ContextTypeEnum.Session)
		{
		}

		public BusinessContext(UserAccess access, ContextTypeEnum type)
		{
			if (access == null) throw new ArgumentNullException("access");
			this.Access = access;
			this.Descriptor = new ContextDescriptor(type);
			this.Database = new SqlDatabase(AppSettings.Database.ConnectionString);
			this.Proxy = new ActionProxy();
			this.TableSchema = new ContextTableSchema();
			this.Storage = new ContextStorage(this);
			this.Dictionary = new ContextDictionary(this);
		}

		public ActionProxy Proxy { get; private set; }
		public ContextTableSchema TableSchema { get; private set; }
		public UserAccess Access { get; private set; }
		public ContextStorage Storage { get; private set; }
		public ContextDictionary Dictionary { get; private set; }
		public ContextDescriptor Descriptor { get; private set; }
		public SqlDatabase Database { get; private set; }

		/// <summary>
		/// The context's one object of type T, made on first use.
		/// </summary>
		public T Get<T>() where T : bdoBase
		{
			bdoBase o;
			if (!this.m_Objects.TryGetValue(typeof(T), out o))
				this.m_Objects[typeof(T)] = o = Create<T>(this);
			return (T)o;
		}

		/// <summary>
		/// Drops the context's objects, so the next Get makes them again.
		/// </summary>
		internal void ResetObjects()
		{
			this.m_Objects.Clear();
		}

		/// <summary>
		/// Makes an object whose constructor takes the context.
		/// </summary>
		internal static T Create<T>(IBusinessContext ctx)
		{
			return (T)Activator.CreateInstance(typeof(T), ctx);
		}

		public void Dispose()
		{
			this.Database.Dispose();
		}
	}

	public class ContextDescriptor
	{
		public ContextDescriptor(ContextTypeEnum type)
		{
			this.Type = type;
		}

		public ContextTypeEnum Type { get; private set; }
	}

	/// <summary>
	/// Table schemas built once per context.
	/// </summary>
	public class ContextTableSchema
	{
		private readonly Dictionary<string, rrTable> m_Tables = new Dictionary<string, rrTable>();

		public rrTable Get(string name)
		{
			rrTable t;
			return this.m_Tables.TryGetValue(name, out t) ? t : null;
		}

		public void Add(string name, rrTable table)
		{
			this.m_Tables[name] = table;
		}
	}

	/// <summary>
	/// Settings objects, each loaded once per context and dropped by its number.
	/// </summary>
	public class ContextStorage
	{
		private readonly IBusinessContext m_Context;
		private readonly Dictionary<Type, bdoBase> m_Cache = new Dictionary<Type, bdoBase>();
		private readonly Dictionary<Type, object> m_Descriptors = new Dictionary<Type, object>();

		internal ContextStorage(IBusinessContext ctx)
		{
			this.m_Context = ctx;
		}

		public T Get<T>() where T : bdoBase
		{
			bdoBase o;
			if (!this.m_Cache.TryGetValue(typeof(T), out o))
			{
				o = BusinessContext.Create<T>(this.m_Context);
				o.Load();
				this.m_Cache[typeof(T)] = o;
			}
			return (T)o;
		}

		/// <summary>
		/// A descriptor of the database: the one row of the table named like T, read once.
		/// </summary>
		public T Read<T>() where T : class, new()
		{
			object o;
			if (!this.m_Descriptors.TryGetValue(typeof(T), out o))
				this.m_Descriptors[typeof(T)] = o = ((BusinessContext)this.m_Context).Database.DefaultScope.SelectOne<T>("SELECT * FROM [" + typeof(T).Name + "]");
			return (T)o;
		}

		/// <summary>
		/// Drops the settings object whose number is given, and the context's objects that hold
		/// settings they read (such as the settings readers), so the next reads see the saved value.
		/// </summary>
		public void Reset(int number)
		{
			foreach (Type t in new List<Type>(this.m_Cache.Keys))
				if (NumberAttribute.Of(t) == number) this.m_Cache.Remove(t);
			BusinessContext ctx = this.m_Context as BusinessContext;
			if (ctx != null) ctx.ResetObjects();
		}
	}

	/// <summary>
	/// Lookups, each loaded once per context and dropped by Reset.
	/// </summary>
	public class ContextDictionary
	{
		private readonly IBusinessContext m_Context;
		private readonly Dictionary<Type, ILookupLoad> m_Cache = new Dictionary<Type, ILookupLoad>();

		internal ContextDictionary(IBusinessContext ctx)
		{
			this.m_Context = ctx;
		}

		public T Get<T>() where T : class, ILookupLoad
		{
			ILookupLoad o;
			if (!this.m_Cache.TryGetValue(typeof(T), out o))
			{
				o = BusinessContext.Create<T>(this.m_Context);
				o.Load();
				this.m_Cache[typeof(T)] = o;
			}
			return (T)o;
		}

		public void Reset<T>()
		{
			this.m_Cache.Remove(typeof(T));
		}
	}

	/// <summary>
	/// A settings object of a context, read by Load.
	/// </summary>
	public class bdoBase
	{
		public bdoBase(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = ctx;
		}

		protected IBusinessContext Context { get; private set; }

		public virtual void Load()
		{
		}
	}
}
