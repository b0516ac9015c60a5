/*
 * Holds the closing date and the reference that a billing-cycle close uses to pick accounts and to
 * label finance charges.
 */
namespace MELDADEX.RMS.AR.BO
{
using System;

[Serializable]
public class datCloseBillingCycle
	{
    public DateTime ClosingDate { get; set; }
	public string   Reference { get; set; }
	} // eof class
} // eof namespace

//=== eof ======================================================================
