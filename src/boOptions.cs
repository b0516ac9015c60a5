namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Change flags that an edit record sets and its ao class tests with GetParam.
	/// </summary>
	public enum boOptions
	{
		/// <summary>Test the name for uniqueness before the save.</summary>
		TestUniqueName = 1,
	}
}
