using System;
using System.Collections.Generic;
using System.Text.Json;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// One numbered record of a settings entry: a short Text and a long Data value.
	/// </summary>
	[Serializable]
	public class recSysAppData
	{
		public recSysAppData()
		{
		}

		public recSysAppData(string text)
		{
			this.Text = text;
		}

		public byte Number { get; set; }
		public string Text { get; set; }
		public string Data { get; set; }
	}

	/// <summary>
	/// The settings table: entries by code, each a set of numbered records.
	/// </summary>
	public static class doSysAppData
	{
		/// <summary>
		/// The entry's record number 0, or null.
		/// </summary>
		public static recSysAppData Get(SqlDatabaseScope scope, int code)
		{
			return scope.SelectOne<recSysAppData>("SELECT Number, Text, Data FROM SysAppData WHERE Code = @c AND Number = 0",
				new SqlParamValue("@c", code));
		}

		/// <summary>
		/// All records of the entry, in number order.
		/// </summary>
		public static recSysAppData[] List(SqlDatabaseScope scope, int code)
		{
			return scope.Select<recSysAppData>("SELECT Number, Text, Data FROM SysAppData WHERE Code = @c ORDER BY Number",
				new SqlParamValue("@c", code)).ToArray();
		}

		/// <summary>
		/// Writes one record, replacing the record of that number.
		/// </summary>
		public static void Upsert(SqlDatabaseScope scope, int code, recSysAppData rec)
		{
			scope.Execute("INSERT OR REPLACE INTO SysAppData (Code, Number, Text, Data) VALUES (@c, @n, @t, @d)",
				new SqlParamValue("@c", code), new SqlParamValue("@n", rec.Number), new SqlParamValue("@t", rec.Text), new SqlParamValue("@d", rec.Data));
		}

		/// <summary>
		/// Replaces all records of the entry with the given ones.
		/// </summary>
		public static void Replace(SqlDatabaseScope scope, int code, recSysAppData[] recs)
		{
			scope.Execute("DELETE FROM SysAppData WHERE Code = @c", new SqlParamValue("@c", code));
			foreach (recSysAppData rec in recs) Upsert(scope, code, rec);
		}
	}

	/// <summary>
	/// Texts by key, kept in one settings value.
	/// </summary>
	public class rrCustomText
	{
		private Dictionary<string, string> m_Texts = new Dictionary<string, string>();

		/// <summary>
		/// Takes the texts of an encoded value; null or "" gives none.
		/// </summary>
		public void Decode(string data)
		{
			this.m_Texts = String.IsNullOrEmpty(data) ? new Dictionary<string, string>()
				: JsonSerializer.Deserialize<Dictionary<string, string>>(data);
		}

		public string Encode()
		{
			return JsonSerializer.Serialize(this.m_Texts);
		}

		/// <summary>
		/// The text of the key, or null.
		/// </summary>
		public string GetText(string key)
		{
			string text;
			return this.m_Texts.TryGetValue(key, out text) ? text : null;
		}

		public void SetText(string key, string text)
		{
			this.m_Texts[key] = text;
		}
	}

	/// <summary>
	/// A number series: it hands out the numbers Prefix + NextNumber, padded to Digits.
	/// </summary>
	[Serializable]
	public class dorNumberSeries : dorBase
	{
		public string Code { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public string Prefix { get; set; }
		public int NextNumber { get; set; }
		public int Digits { get; set; }
	}

	public static class doNumberSeries
	{
		public static object GetList(SqlDatabaseScope scope, rrTableQuery query)
		{
			return scope.SelectList<dorNumberSeries>("SELECT * FROM NumberSeries", query);
		}

		/// <summary>
		/// Takes the next number of an active series; "" when there is no such series.
		/// </summary>
		public static string Next(SqlDatabaseScope scope, int seriesID)
		{
			dorNumberSeries s = scope.SelectOne<dorNumberSeries>("SELECT * FROM NumberSeries WHERE ID = @id AND Inactive = 0",
				new SqlParamValue("@id", seriesID));
			if (s == null) return String.Empty;
			scope.Execute("UPDATE NumberSeries SET NextNumber = NextNumber + 1 WHERE ID = @id", new SqlParamValue("@id", seriesID));
			return s.Prefix + s.NextNumber.ToString().PadLeft(s.Digits, '0');
		}
	}
}
