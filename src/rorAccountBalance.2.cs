namespace MELDADEX.RMS.AR.BO
{
	using System;
	using MELDADEX.AR.DB;

	public class rorAccountBalance : rorAccountBase
	{
		private readonly rohAccountBalance _header;
		private readonly dorAccountBase _record;

		internal rorAccountBalance(rohAccountBalance header, dorAccountBase rec)
		{
			if (header == null)
			{
				throw new ArgumentNullException("header");
			}
			if (rec == null)
			{
				throw new ArgumentNullException("record");
			}
			_header = header;
			_record = rec;
		}

		public bool HasBalance
		{
			get { return _record.Balance.HasValue ? _record.Balance.Value != decimal.Zero : false; }
		}

		public decimal Balance
		{
			get { return NotNull(_record.Balance); }
		}

		public decimal CreditLimit
		{
			get { return _record.CreditLimit; }
		}

		public decimal AvailableCredit
		{
			get
			{
				// A null balance is treated as zero, so the full limit is available. Example:
				// limit 500, balance 120 gives 380.
				if (!_record.Balance.HasValue)
				{
					return _record.CreditLimit;
				}
				return _record.CreditLimit - _record.Balance.Value;
			}
		}

		protected override dorAccountBase DOR
		{
			get { return _record; }
		}

		protected override ContextHelper CH
		{
			get { return _header.CH; }
		}
	}
}
