namespace MELDADEX.APP.Common
{
	/// <summary>
	/// Table and field names of the host's Item table.
	/// </summary>
	public static class rhItem
	{
		public const string TableName = "Item";

		public static class Field
		{
			public const string ItemLookupCode = "ItemLookupCode";
		}
	}
}
