using System;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// A row of the host's Supplier table.
	/// </summary>
	[Serializable]
	public class dorSupplier : dorBase
	{
		public string Code { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
	}

	/// <summary>
	/// A supplier as the ao class hands it out.
	/// </summary>
	[Serializable]
	public class doaSupplier
	{
		public doaSupplier(dorSupplier rec)
		{
			this.REC = rec;
		}

		public dorSupplier REC { get; private set; }
	}

	/// <summary>
	/// Data access to Supplier, which the host keeps.
	/// </summary>
	public class doSupplier : doCodeTable<dorSupplier>
	{
		public doSupplier() : base("Supplier", "Code", "Name", "Inactive")
		{
		}
	}
}
