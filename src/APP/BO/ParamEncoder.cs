using System;
using System.Globalization;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// Keys as they travel to the ao classes. A plain key is an ID; "=text" asks for an exact and
	/// "~text" for a loose code match; "@m:id" asks for the record linked to id by the link type -m.
	/// </summary>
	public static class ParamEncoder
	{
		public static string EncodeKey(int id)
		{
			return id.ToString(CultureInfo.InvariantCulture);
		}

		public static string EncodeKey(string code, bool exact)
		{
			return (exact ? "=" : "~") + code;
		}

		public static string EncodeKey(int id, int mode)
		{
			return String.Format(CultureInfo.InvariantCulture, "@{0}:{1}", mode, id);
		}

		public static string EncodeKey(Guid id, int mode)
		{
			return String.Format(CultureInfo.InvariantCulture, "@{0}:{1}", mode, id);
		}

		/// <summary>
		/// The ID a key holds; 0 for none.
		/// </summary>
		public static int DecodeKey(string key)
		{
			int id;
			return Int32.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? id : 0;
		}

		/// <summary>
		/// Null for a plain ID, 0 for an exact code, a positive value for a loose code, and the
		/// negated link type for a link; text gets the ID or the code.
		/// </summary>
		public static int? EvaluateKey(string key, out string text)
		{
			text = key;
			if (String.IsNullOrEmpty(key)) return null;
			switch (key[0])
			{
				case '=': text = key.Substring(1); return 0;
				case '~': text = key.Substring(1); return 1;
				case '@':
					int colon = key.IndexOf(':');
					text = key.Substring(colon + 1);
					return Int32.Parse(key.Substring(1, colon - 1), CultureInfo.InvariantCulture);
			}
			return null;
		}

		/// <summary>
		/// A Guid when the text is one, else the ID it holds.
		/// </summary>
		public static object DecodeKeyIDOrSyncGuid(string text)
		{
			Guid guid;
			if (Guid.TryParse(text, out guid)) return guid;
			return DecodeKey(text);
		}
	}
}
