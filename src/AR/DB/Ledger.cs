namespace MELDADEX.AR.DB
{
	/// <summary>
	/// The kinds of ledger entry. The POS batch names a charge DR and a credit CR, and a
	/// finance charge a Fee; those names share the values of Invoice, CreditMemo and FinanceCharge.
	/// </summary>
	public enum AccountLedgerType
	{
		Invoice = 0, DR = Invoice,
		CreditMemo = 1, CR = CreditMemo,
		FinanceCharge = 2, Fee = FinanceCharge,
		PaymentDR = 3,
		PaymentCR = 4,
		Standard = 5,
		Service = 6,
		Adjustment = 7,
		Premium = 8,
	}
}
