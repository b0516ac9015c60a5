/*
 * Holds the inputs for closing a billing cycle and starts the close: the constructor builds the
 * account table and its query, Init sets a default closing date, and Post hands the record, query
 * and worker to BasePostAsync.
 */
namespace MELDADEX.RMS.AR.BO
{
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

using System;
using System.ComponentModel;

public class paCloseBillingCycle : boBaseObject<aoCloseBillingCycle>
	{
	public readonly ContextHelper CH;

	datCloseBillingCycle      rec ;
	rrTable    L_ACTAB  ;
	rrTableQuery             tbl ;

	int                     m_ft ;

	public paCloseBillingCycle(IBusinessContext ctx) : base(ctx)
		{
		CH = new ContextHelper(Context);

		//
		// Create data buffer
		//
		rec = new datCloseBillingCycle();

		L_ACTAB = tsAccount.Build(Context);
		tbl = new rrTableQuery(L_ACTAB);
		}

	/// <see cref="aoAccountStatement.Find"/>
	public void Init()
		{
		// The default comes from the billing settings applied to the current system date.
		rec.ClosingDate = CH.Settings.AccountBilling.CalcClosingDate(SystemDate, false);
		}

	public rrTable                Table { get { return L_ACTAB ; } }
	public rrTableQuery           Query { get { return tbl ; } }
	/// <summary>
	/// Setters write into rec and raise a change notice.
	/// </summary>
	public DateTime    ClosingDate { get { return rec.ClosingDate; } set { rec.ClosingDate = value; NotifyChange("ClosingDate"); } }
	public string      Reference { get { return rec.Reference; } set { rec.Reference = value; NotifyChange("Reference"); } }
	public int         FilterType { get { return m_ft; } set { m_ft = value; NotifyChange("FilterType");  } }
	public DateTime    SystemDate { get { return SystemInfo.GetCurrentDate((IBusinessContext)Context); } }
	/// <summary>
	/// Post
	/// </summary>
	public Tuple<int,int> Post(BackgroundWorker worker)
		{
		// rec and tbl are the same objects the properties edit, so the current values are what get
		// posted.
		return (Tuple<int,int>)BasePostAsync(worker, rec, tbl, null);
		}

	     } // eof class
     } // eof namespace

//=== eof ======================================================================
