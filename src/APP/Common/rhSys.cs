namespace MELDADEX.APP.Common
{
	/// <summary>
	/// Field names shared by all lookup tables.
	/// </summary>
	public static class rhSysLookup
	{
		public static class Field
		{
			public const string Code = "Code";
		}
	}

	/// <summary>
	/// Field names shared by all records.
	/// </summary>
	public static class rhSysRecord
	{
		public static class Field
		{
			public const string ID = "ID";
		}
	}
}
