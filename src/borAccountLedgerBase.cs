/*
 * Lists the read-only members a ledger entry must expose: its keys, dates, type, reference and
 * description, reason IDs, currency with its factor, and amount and balance each in plain, LCY and
 * ACY form. CurrencyFactor alone is a double; every money value is decimal.
 */
using System;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// What every ledger entry view offers a journal line made from it.
    /// </summary>
    public interface borAccountLedgerBase
    {
        int ID { get; }
        int AccountID { get; }
        int CustomerID { get; }
        int StoreID { get; }
        DateTime PostingDate { get; }
        DateTime DueDate { get; }
        AccountLedgerType LedgerType { get; }
        string Reference { get; }
        string Description { get; }
        int ReasonID { get; }
        int HoldReasonID { get; }
        int CurrencyID { get; }
        double CurrencyFactor { get; }
        decimal Amount { get; }
        decimal AmountLCY { get; }
        decimal AmountACY { get; }
        decimal Balance { get; }
        decimal BalanceLCY { get; }
        decimal BalanceACY { get; }
    }
}
