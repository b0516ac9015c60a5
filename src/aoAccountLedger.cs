/*
 * Lists, reads and saves account ledger entries. Select lists entries for a decoded key. Get
 * returns detail rows directly for param "D". Otherwise it returns a wrapped ledger record, adding
 * detail rows for "E" and the owner's account code for "F". Post marks activity on the involved
 * accounts for newly inserted entries, then updates the ledger in one transaction.
 */
using System;
using System.Data;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
namespace MELDADEX.RMS.AR.BO
{
	public class aoAccountLedger : aoBase, IActionSelect, IActionGet, IActionPost
	{
		public aoAccountLedger( ISessionContext ctx ): base( ctx ) {}

		public object Select( object query, object rec, string key, string param )
			=> DataAccess<doAccountLedger>().GetList( DefaultScope,
				( rrTableQuery )query, ParamEncoder.DecodeKey( key ), param );

		public object Get( string key, string param )
		{
			doAccountLedger led = DataAccess<doAccountLedger>();
			SqlDatabaseScope scope = DefaultScope; 
			// "D" must match exactly, and its result is returned unwrapped, unlike the other
			// params.
			if ( param == "D" )
				return led.LED.Get( scope, ParamEncoder.DecodeKey( key ) );
			dorAccountLedger record = led.Get( scope, ParamEncoder.DecodeKey( key ) );
			if ( record == null ) return null;
			doaAccountLedger data = new doaAccountLedger( record );
			// Letters are tested with Contains, so "EF" loads both the details and the link code.
			if ( !string.IsNullOrEmpty( param ) ) {
				if ( param.Contains( "E" ) )
					data.Detail = led.LED.List( scope, record.ID );
				if ( param.Contains( "F" ) ) {
					// Only customer and optical location links get a LinkCode; other link types
					// leave it as loaded.
					switch ( record.LinkType ) {
						case AccountLinkType.Customer: 
							record.LinkCode = doRmsCustomer.GetAccount( scope, record.LinkID ); break;
						case AccountLinkType.OpticalAppointmentLoc:
						case AccountLinkType.OpticalRecallLoc:
							record.LinkCode = doOpticalContact.GetAccount( scope, record.LinkID ); break;
						default: break;
					}
				}
			}
			return data;
		}			

		public object Post( object rec, string key, string param )
		{
			if ( rec == null ) throw new ArgumentNullException( "record" );
			doaAccountLedger data = ( doaAccountLedger )rec;
			if ( data == null || data.REC == null ) throw new ArgumentNullException( "record" );
			using ( SqlDatabaseScope scope = BeginTran() ) {
				scope.ExecuteNonQuery( CommandType.Text, "SET ARITHABORT ON" );
				// Activity is marked only for inserts, not for edits of existing entries.
				if ( data.REC.RecState == DataRecState.Inserted ) {
					DataAccess<doAccount>().MarkActivity( scope, data.REC.AccountID );
					// When the customer and account ids are equal, the account is marked only
					// once.
					if ( data.REC.CustomerID != data.REC.AccountID ) 
						DataAccess<doAccount>().MarkActivity( scope, data.REC.CustomerID );
				}
				DataAccess<doAccountLedger>().Update( scope, data );
				scope.Commit();
			};
			return data;
		}
	}
}
