using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// The business objects of a context: one of each type, made with the context on first use.
	/// </summary>
	public static class ObjectFactory
	{
		private static readonly ConditionalWeakTable<IBusinessContext, Dictionary<Type, object>> Objects = new ConditionalWeakTable<IBusinessContext, Dictionary<Type, object>>();

		public static object GetObject(Type type, IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			Dictionary<Type, object> objects = Objects.GetOrCreateValue(ctx);
			lock (objects)
			{
				object o;
				if (!objects.TryGetValue(type, out o)) objects[type] = o = Activator.CreateInstance(type, ctx);
				return o;
			}
		}
	}
}
