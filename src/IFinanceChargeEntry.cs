using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.Common;
using MELDADEX.AR.AddIn;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
	/// Provides the interface for finance charger entry
	/// </summary>
	public interface IFinanceChargeEntry : IDictionaryEntry
	{
		/// <summary>
		/// Gets the minimum charge amount
		/// </summary>
		decimal MinimumCharge { get; }

		/// <summary>
		/// Gets the annual interest rate
		/// </summary>
		double AnnualInterestRate { get; }

		/// <summary>
		/// Gets the value indicating whether the charge will be applied to previous finance charges
		/// </summary>
		bool ApplyToFinCharge { get; }
	}
}
