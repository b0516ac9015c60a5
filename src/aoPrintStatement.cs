namespace MELDADEX.RMS.AR.BO
{
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

using MELDADEX.AR.DB;

using System;

public class aoPrintStatement : aoBase, IActionSelect, IActionPost
	{
	public aoPrintStatement(ISessionContext ctx) : base(ctx)
		{
		}

	public object Select(object query, object rec, string key, string param)
		{
		// param is "date:number:statement", with the statement part possibly empty; anything short
		// of three parts selects nothing.
		if(string.IsNullOrEmpty(param))
			{
			return null;
			}

		string[] P=param.Split(':');

		if(P==null || P.Length<3)
			{
			return null;
			}

		DateTime br   = DateTime.ParseExact(P[0], "dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
		int      wd   = Convert.ToInt32(P[1]);

		int? StatementNo=null;

		// An empty third part leaves StatementNo null.
		if(!string.IsNullOrEmpty(P[2])) StatementNo = Convert.ToInt32(P[2]);

		return DataAccess<doAccountStatement>().GetPrint(DefaultScope, (rrTableQuery)query, br, wd, StatementNo);
		}

	public object Post(object rec, string key, string param)
		{
		// key decodes to one statement ID; the action always returns null.
		DataAccess<doAccountStatement>().MarkPrint(DefaultScope, ParamEncoder.DecodeKey(key));

		return null;
		}

		 } // eof class

} // eof namespace
