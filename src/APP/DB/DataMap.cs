using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// Moves values between rows and records by name. A column that no property of the record
	/// holds is looked for in the record's part objects (e.g. an address).
	/// </summary>
	internal static class DataMap
	{
		private static readonly ConcurrentDictionary<Type, PropertyInfo[]> Properties = new ConcurrentDictionary<Type, PropertyInfo[]>();

		private static PropertyInfo[] Of(Type t)
		{
			return Properties.GetOrAdd(t, x => x.GetProperties(BindingFlags.Public | BindingFlags.Instance));
		}

		private static PropertyInfo Find(Type t, string name, bool write)
		{
			PropertyInfo found = null;
			foreach (PropertyInfo p in Of(t))
				if (String.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0
					&& (write ? p.CanWrite && p.GetSetMethod() != null : p.CanRead))
				{
					// the most derived declaration wins over one it hides
					if (found == null || p.DeclaringType.IsSubclassOf(found.DeclaringType)) found = p;
				}
			return found;
		}

		/// <summary>
		/// Finds where a column lives: on the record itself or on one of its part objects.
		/// </summary>
		private static bool Locate(object rec, string column, bool write, out object owner, out PropertyInfo prop)
		{
			owner = rec;
			prop = Find(rec.GetType(), column, write);
			if (prop != null) return true;
			foreach (PropertyInfo p in Of(rec.GetType()))
			{
				if (p.PropertyType == typeof(string) || p.PropertyType.IsValueType || !p.CanRead || p.GetIndexParameters().Length > 0) continue;
				object part = p.GetValue(rec);
				if (part == null) continue;
				prop = Find(part.GetType(), column, write);
				if (prop != null) { owner = part; return true; }
			}
			return false;
		}

		public static T Read<T>(SqliteDataReader r) where T : new()
		{
			T rec = new T();
			for (int i = 0; i < r.FieldCount; i++)
			{
				object owner; PropertyInfo prop;
				if (!Locate(rec, r.GetName(i), true, out owner, out prop)) continue;
				prop.SetValue(owner, ToType(r.IsDBNull(i) ? null : r.GetValue(i), prop.PropertyType));
			}
			return rec;
		}

		public static object GetValue(object rec, string column)
		{
			object owner; PropertyInfo prop;
			if (!Locate(rec, column, false, out owner, out prop))
				throw new ArgumentException(String.Format("{0} has no {1}.", rec.GetType().Name, column));
			return prop.GetValue(owner);
		}

		/// <summary>
		/// Converts a value read from the database to the type of a property.
		/// </summary>
		public static object ToType(object v, Type type)
		{
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			if (v == null) return type.IsValueType && t == type ? Activator.CreateInstance(type) : null;
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v, inv));
			if (t == typeof(Guid)) return Guid.Parse(v.ToString());
			if (t == typeof(DateTime)) return v is DateTime ? v : DateTime.Parse(v.ToString(), inv);
			if (t == typeof(bool)) return v is string ? v.ToString() == "1" || String.Equals(v.ToString(), "true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(v, inv) != 0;
			if (t == typeof(object)) return v is long ? Convert.ToInt32(v) : v;
			if (t == typeof(decimal) && v is double) return Convert.ToDecimal((double)v);
			return Convert.ChangeType(v, t, inv);
		}
	}
}
