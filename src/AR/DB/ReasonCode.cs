using System;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// What a reason code is for; a Blank (None) code serves every type.
	/// </summary>
	public enum ReasonCodeTypeEnum
	{
		None = 0, Blank = None,
		Hold,
		Adjustment,
		Application,
		Undo,
		Unapply,
	}

	/// <summary>
	/// A row of AR_ReasonCode.
	/// </summary>
	[Serializable]
	public class dorReasonCode : dorBase
	{
		public string Code { get; set; }
		public string ExtCode { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public ReasonCodeTypeEnum Type { get; set; }
	}

	/// <summary>
	/// Data access to AR_ReasonCode.
	/// </summary>
	public class doReasonCode : doCodeTable<dorReasonCode>
	{
		public doReasonCode() : base("AR_ReasonCode", "Code", "ExtCode", "Name", "Inactive", "Type")
		{
		}
	}
}
