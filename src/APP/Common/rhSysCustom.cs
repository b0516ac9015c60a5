/*
 * Gives the captions of the custom fields by number, each from a resource text whose placeholder
 * {0} is filled with the index i. For example, FieldText(3) formats the CustomText text with 3.
 */
using System.Globalization;
using System.Resources;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// The captions of the custom fields.
	/// </summary>
	public static class rhSysCustom
	{
		/// <summary>
		/// Reads the same resources as ResAppText.
		/// </summary>
		private static readonly ResourceManager Resources = new ResourceManager(typeof(ResAppText));

		private static string Caption(string key, int i)
		{
			return string.Format(CultureInfo.CurrentCulture, Resources.GetString(key, CultureInfo.CurrentUICulture), i);
		}

		public static string FieldText(int i) { return Caption("CustomText", i); }
		public static string FieldNumber(int i) { return Caption("CustomNumber", i); }
		public static string FieldDate(int i) { return Caption("CustomDate", i); }
		public static string FieldSubDescription(int i) { return Caption("SubDescription", i); }
	}
}
