using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// One business object of each type per context, for the static shortcuts of the record classes.
	/// </summary>
	public static class ObjectFactory
	{
		private static readonly ConditionalWeakTable<IBusinessContext, Dictionary<Type, object>> Objects
			= new ConditionalWeakTable<IBusinessContext, Dictionary<Type, object>>();

		public static object GetObject(Type boType, IBusinessContext ctx)
		{
			Dictionary<Type, object> set = Objects.GetOrCreateValue(ctx);
			object bo;
			if (!set.TryGetValue(boType, out bo)) set[boType] = bo = Activator.CreateInstance(boType, ctx);
			return bo;
		}
	}
}

namespace MELDADEX.APP.BO
{
	public static class SystemInfo
	{
		/// <summary>
		/// The business date: today.
		/// </summary>
		public static DateTime GetCurrentDate(IBusinessContext ctx)
		{
			return DateTime.Today;
		}
	}
}
