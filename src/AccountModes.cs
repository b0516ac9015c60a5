using System;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;


namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Specifies the view mode for borAccountManager.
	/// </summary>
	public enum borAccountManagerViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode for borAccountManager.
	/// </summary>
	public enum borAccountManagerEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode for boAccount.
	/// </summary>
	public enum borAccountViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode for boAccount.
	/// </summary>
	public enum borAccountEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode for boAccountLedger.
	/// </summary>
	public enum borAccountLedgerEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}


	/// <summary>
	/// Specifies the edit mode for boAccountJournal.
	/// </summary>
	public enum borAccountJournalMode
	{
		/// <summary>
		/// Register journal transactions.
		/// </summary>
		Register = 0,
		/// <summary>
		/// Apply journal transactions.
		/// </summary>
		Apply = 1,
		/// <summary>
		/// Unapply journal transactions.
		/// </summary>
		Unapply = 2,
		/// <summary>
		/// Unpost journal transactions.
		/// </summary>
		Undo = 3
	}
}
