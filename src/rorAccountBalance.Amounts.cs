/*
 * Balance-derived amounts for an account row. A missing balance never counts as HasBalance, and
 * AvailableCredit then falls back to the full limit; a limit of 500 with a balance of 200 gives
 * 300.
 */
namespace MELDADEX.RMS.AR.BO
{
	using System;
	using MELDADEX.AR.DB;

	public partial class rorAccountBalance : rorAccountBase
	{
		public bool HasBalance
		{
			get { return mRecord.Balance.HasValue ? mRecord.Balance.Value != decimal.Zero : false; }
		}

		public decimal Balance
		{
			get { return NotNull(mRecord.Balance); }
		}

		public decimal CreditLimit
		{
			get { return mRecord.CreditLimit; }
		}

		public decimal AvailableCredit
		{
			get
			{
				if (!mRecord.Balance.HasValue)
				{
					return mRecord.CreditLimit;
				}
				return mRecord.CreditLimit - mRecord.Balance.Value;
			}
		}
	}
}
