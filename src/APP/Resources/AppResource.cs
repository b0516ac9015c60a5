using System.Globalization;
using System.Resources;

namespace MELDADEX.APP.Resources
{
	/// <summary>
	/// The application's report titles and messages, read from AppResource.resx.
	/// </summary>
	public static class AppResource
	{
		private static readonly ResourceManager Resources = new ResourceManager(typeof(AppResource));

		private static string Get(string key) { return Resources.GetString(key, CultureInfo.CurrentUICulture); }

		public static string RPT_CUST_STATEMENT { get { return Get("RPT_CUST_STATEMENT"); } }
		public static string AR_ACC_AGING { get { return Get("AR_ACC_AGING"); } }
		public static string AR_REPORT_ACC_BAL { get { return Get("AR_REPORT_ACC_BAL"); } }
		/// <summary>{0} is the account number.</summary>
		public static string MSG_LINKCUST_ACCOUNT { get { return Get("MSG_LINKCUST_ACCOUNT"); } }
	}
}
