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
