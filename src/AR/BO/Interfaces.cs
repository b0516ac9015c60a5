namespace MELDADEX.AR.BO
{
	/// <summary>
	/// A data set that a statement type can print; the host hands them to the statement type list.
	/// </summary>
	public interface IStatementDataset
	{
		int ID { get; }
	}
}

namespace MELDADEX.AR.BO
{
	/// <summary>
	/// What every account view offers for the billing-account rules.
	/// </summary>
	public interface borAccountBase
	{
		int ID { get; }
		string Number { get; }
		string Name { get; }
		MELDADEX.AR.AddIn.AccountStatus Status { get; }
		int BillingAccount { get; }
		int CurrencyID { get; }
	}
}

namespace MELDADEX.AR.BO
{
	/// <summary>
	/// What every statement view offers the print selection.
	/// </summary>
	public interface borAccountStatementBase
	{
		int ID { get; }
		int Number { get; }
	}

	/// <summary>
	/// Builds the statement report data of one account; the host finds it by this interface.
	/// </summary>
	public interface IStatementGenerator
	{
		/// <summary>
		/// A list holding the account's statement, or null when there is none.
		/// </summary>
		object Generate(datPrintStatement statement, int ID);
	}

	/// <summary>
	/// Which statement of an account to build or print.
	/// </summary>
	[System.Serializable]
	public class datPrintStatement
	{
		public StatementPrintMode Mode { get; set; }
		public System.DateTime? StartingDate { get; set; }
		public System.DateTime? ClosingDate { get; set; }
		public int? Number { get; set; }
	}
}
