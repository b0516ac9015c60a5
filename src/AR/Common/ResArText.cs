using System;
using System.Globalization;
using System.Resources;

namespace MELDADEX.AR.Common
{
	/// <summary>
	/// The AR add-in's message texts, read from ResArText.resx by key.
	/// </summary>
	public static class ResArText
	{
		private static readonly ResourceManager Resources = new ResourceManager(typeof(ResArText));

		public static string Text(string key, params object[] args)
		{
			string text = Resources.GetString(key, CultureInfo.CurrentUICulture) ?? key;
			return args == null || args.Length == 0 ? text : String.Format(CultureInfo.CurrentCulture, text, args);
		}
	}
}
