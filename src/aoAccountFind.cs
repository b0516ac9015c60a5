/*
 * Searches accounts by passing the query, cast to rrTableQuery, to doAccountList.Find on the
 * default scope without a transaction.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;
namespace MELDADEX.RMS.AR.BO
{
	public class aoAccountFind : aoBase, IActionSelect
	{
		public aoAccountFind( ISessionContext ctx ): base( ctx ) {}
		public object Select( object query, object rec, string key, string param ) =>
			doAccountList.Find( DefaultScope, ( rrTableQuery )query );
	}
}
