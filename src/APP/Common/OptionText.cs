using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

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
		/// The option list of an enum, its member names as the texts (one per value); blank adds an
		/// empty first entry.
		/// </summary>
		public static string Of<T>(bool blank) where T : struct, Enum
		{
			List<string> entries = new List<string>();
			if (blank) entries.Add("=");
			foreach (T v in Enum.GetValues<T>().Distinct())
				entries.Add(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + "=" + v);
			return String.Join("|", entries);
		}
	}
}
