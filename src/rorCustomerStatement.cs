/*
 * Report row for one customer on a statement. It wraps the customer's statement record, hands that
 * record to the base class as the account record, and collects the ledger entries that Generate
 * attaches. Credit amounts read as null when the record's credit limit check is NoCheck.
 */
namespace MELDADEX.RMS.AR.BO
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using MELDADEX.AR.DB;

	public class rorCustomerStatement : rorAccountBase
	{
		private readonly rohCustomerStatement _header;
		private readonly recCustomerStatement _record;
		private List<rorStatementBaseEntry> _ledger;

		internal rorCustomerStatement(rohCustomerStatement header, recCustomerStatement rec)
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
			_ledger = new List<rorStatementBaseEntry>();
		}

		public bool CreditLimitCheck
		{
			get { return _record.CreditLimitCheck != tnAccountCreditLimit.NoCheck; }
		}

		public decimal? Balance
		{
			get { return _record.Balance; }
		}

		public decimal? CreditLimit
		{
			get
			{
				if (!CreditLimitCheck)
				{
					return null;
				}
				return _record.CreditLimit;
			}
		}

		public decimal? AvailableCredit
		{
			get
			{
				if (!CreditLimitCheck)
				{
					return null;
				}
				// A missing balance leaves the whole limit available. A limit of 1000 with a
				// balance of 250 gives 750, and with no balance it gives 1000.
				return _record.Balance.HasValue ? _record.CreditLimit - _record.Balance.Value : _record.CreditLimit;
			}
		}

		public int BillingAccount
		{
			get { return _record.BillingAccount; }
		}

		public string BillingAccountNumber
		{
			get { return _record.BillingAccountCode; }
		}

		public string BillingAccountName
		{
			get { return NotNull(_record.BillingAccountName); }
		}

		public IEnumerable Ledger
		{
			get { return _ledger; }
		}

		internal void Add(rorStatementBaseEntry entry)
		{
			// Null entries are skipped, so HasEnryList counts only real entries.
			if (entry == null) return;
			_ledger.Add(entry);
		}

		internal bool HasEnryList
		{
			get { return _ledger.Count > 0; }
		}

		internal bool HasBalance
		{
			get { return _record.Balance.HasValue ? _record.Balance.Value != decimal.Zero : false; }
		}

		protected override dorAccountBase DOR
		{
			get { return _record; }
		}

		protected override ContextHelper CH
		{
			// Dictionary lookups in the base class go through the header's context helper.
			get { return _header.CH; }
		}
	}
}
