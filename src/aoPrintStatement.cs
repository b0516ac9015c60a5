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
		// param is "date:delivery:print count", with the count part possibly empty; anything short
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

		DateTime closingDate = DateTime.ParseExact(P[0], "dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
		int      delivery    = Convert.ToInt32(P[1]);

		int? printCount=null;

		// An empty third part leaves printCount null.
		if(!string.IsNullOrEmpty(P[2])) printCount = Convert.ToInt32(P[2]);

		return DataAccess<doAccountStatement>().GetPrint(DefaultScope, (rrTableQuery)query, closingDate, delivery, printCount);
		}

	public object Post(object rec, string key, string param)
		{
		// key decodes to one statement ID; the action always returns null.
		DataAccess<doAccountStatement>().MarkPrint(DefaultScope, ParamEncoder.DecodeKey(key));

		return null;
		}

		 } // eof class

} // eof namespace
