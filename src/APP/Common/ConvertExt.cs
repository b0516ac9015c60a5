using System;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// Conversions of the values that travel between the bo and ao classes.
	/// </summary>
	public static class ConvertExt
	{
		/// <summary>
		/// Converts an enum, an integer or a nullable integer to the enum T; null gives its default.
		/// </summary>
		public static T ObjectToEnum<T>(this object value) where T : struct, Enum
		{
			if (value == null) return default(T);
			if (value is T t) return t;
			return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value));
		}

		/// <summary>
		/// Returns the object itself when it already is a T; null stays null.
		/// </summary>
		public static T ObjectToClass<T>(this object value) where T : class
		{
			if (value == null) return null;
			T t = value as T;
			if (t == null) throw new InvalidCastException(String.Format("{0} is not {1}.", value.GetType().Name, typeof(T).Name));
			return t;
		}
	}
}
