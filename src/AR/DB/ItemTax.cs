using System;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A row of the host's ItemTax table.
	/// </summary>
	[Serializable]
	public class dorItemTax : dorBase
	{
		public int HQID { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public bool Inactive { get; set; }
	}

	/// <summary>
	/// An item tax as the ao class hands it out.
	/// </summary>
	[Serializable]
	public class doaItemTax
	{
		public doaItemTax(dorItemTax rec)
		{
			this.REC = rec;
		}

		public dorItemTax REC { get; private set; }
	}

	/// <summary>
	/// Data access to ItemTax, which the host keeps.
	/// </summary>
	public class doItemTax : doCodeTable<dorItemTax>
	{
		public doItemTax() : base("ItemTax", "HQID", "Code", "Description", "Inactive")
		{
		}
	}
}
