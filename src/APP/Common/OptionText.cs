using System;
using System.Globalization;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// Option lists: entries "value=text" separated by "|", e.g. "0=Overdue|1=All".
	/// </summary>
	public static class OptionText
	{
		/// <summary>
		/// The text of the value (an enum or a number) in the list; "" when it has none.
		/// </summary>
		public static string GetText(string options, object value)
		{
			if (String.IsNullOrEmpty(options) || value == null) return String.Empty;
			string key = Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
			foreach (string entry in options.Split('|'))
			{
				int eq = entry.IndexOf('=');
				if (eq >= 0 && entry.Substring(0, eq) == key) return entry.Substring(eq + 1);
			}
			return String.Empty;
		}

		/// <summary>
		/// The option list of an enum, its member names as the texts; blank adds an empty first entry.
		/// </summary>
		public static string Of<T>(bool blank) where T : struct, Enum
		{
			string list = blank ? "=" : String.Empty;
			foreach (T v in Enum.GetValues<T>())
			{
				string entry = Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + "=" + v;
				if (OptionText.GetText(list, v).Length == 0) list += (list.Length == 0 ? String.Empty : "|") + entry;
			}
			return list;
		}
	}
}
