namespace MELDADEX.AR.BO
{
	/// <summary>
	/// How the statements to print are chosen. The print screen and the statement finder name
	/// the modes differently; each pair of names shares one value.
	/// </summary>
	public enum StatementPrintMode
	{
		RecentStatement = 0, AllDue = RecentStatement,
		SpecificStatementNr = 1, Single = SpecificStatementNr,
		SpecificClosingDate = 2, BeyondDue = SpecificClosingDate,
		SpecificPeriod = 3, Range = SpecificPeriod,
		DateRange = 4,
		Fast = 5,
	}
}
