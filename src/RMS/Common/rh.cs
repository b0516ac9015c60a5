namespace MELDADEX.RMS.Common
{
	// Table names of the point-of-sale host's tables.

	public static class rhTender
	{
		public const string TableName = "Tender";
	}

	public static class rhCustomer
	{
		public const string TableName = "Customer";
	}

	/// <summary>
	/// The kinds of tender of the host.
	/// </summary>
	public enum ETenderType
	{
		/// <summary>A tender the store takes itself, such as a charge to an account.</summary>
		Local = 1,
	}
}
