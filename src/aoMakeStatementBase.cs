namespace MELDADEX.RMS.AR.BO
{
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

using MELDADEX.AR.BO;
using MELDADEX.AR.DB;

using System;


public class aoMakeStatementBase : aoBase, IActionPost
	{
	aoAccountStatement m_SBO;

	public aoMakeStatementBase(ISessionContext ctx) : base(ctx)
		{
		m_SBO = new aoAccountStatement(Context);
		}

	public object Post(object rec, string key, string param)
		{
		if(rec==null) throw new ArgumentNullException("record");

		// Get record and key
		datPrintStatement R = (datPrintStatement)rec;

		int n = ParamEncoder.DecodeKey(key);

		// Process
		return L_POST(DefaultScope, n, R);
		}

	roaStatementBase L_POST(SqlDatabaseScope DB, int nA, datPrintStatement a_rec)
		{
		//
		// Find new statement
		//
		recStatementBase S = new recStatementBase();

		// Find fills S; when no statement is found, nothing is returned.
		if(m_SBO.Find(DB,nA,a_rec,S)==false) return null;

		dorAccount ACC=DataAccess<doAccount>().Get(DB, nA);

		if(ACC==null) return null;

		// Previous balance runs through the day before the start, e.g. start on 1 March uses the
		// end of February; with no start it stays unset.
		if(S.StartingDate.HasValue)
			S.PreviousBalance = DataAccess<doAccount>().CalcNetChange(DB,nA,null,S.StartingDate.Value.AddDays(-1)).Value;
		S.ClosingBalance  = DataAccess<doAccount>().CalcNetChange(DB,nA,null,S.ClosingDate).Value;

		//
		// Return statement
		//
		roaStatementBase qa = new roaStatementBase(S, ACC);

		//
		// Retrieve Detail
		//
		var LED = DataAccess<doAccountLedger>();

		// With no start date, detail and items cover all history up to the closing date. Otherwise
		// they take what was posted after the previous balance, closing-day entries included.
		DateTime prevDate = S.StartingDate.HasValue==false ? DateTime.MinValue : S.StartingDate.Value.AddDays(-1);

		qa.Detail = LED.LED.GetNetChange(DB, nA, prevDate, S.ClosingDate, a_rec.Mode==StatementPrintMode.Fast).ToArray();
		qa.Ledger   = LED.GetNetChange(DB, nA, prevDate, S.ClosingDate).ToArray();
		qa.Ovedue   = LED.GetOverdue(DB,nA,S.ClosingDate).ToArray();

		//
		// Retrieve Items
		//
		qa.Item       = DataAccess<doStatementBase>().GetRmsItems(DB,nA,prevDate,S.ClosingDate,i_IHFormatClass,false).ToArray();
		// Same item query as above, with the last flag set to pick overdue items.
		qa.ItemOverdue= DataAccess<doStatementBase>().GetRmsItems(DB,nA,prevDate,S.ClosingDate,i_IHFormatClass,true).ToArray();

		//
		// Return
		//
		return qa;
		}

	/// <summary>
	/// 0 when the descriptor number is below 3, otherwise 1.
	/// </summary>
	int i_IHFormatClass { get { return ((BusinessContext)Context).Storage.Read<DescriptorRms>().Number<3 ? 0 : 1; } }
		}
	}
//=== eof ================================================================================
