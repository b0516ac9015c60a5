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
