/*
 * Exposes optical contact records through one action object and two business wrappers.
 * aoOpticalContact decodes the string key and answers single-record and query requests under
 * DefaultScope. boOpticalContact.Get encodes an integer ID into that key form and asks GetRecord
 * for the wrapped record. boOpticalContacts turns list records into rows over a blank
 * RROPT_ContactDetail schema keyed by AccountNumber.
 */
using MELDADEX.AR.DB;

using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
    public class aoOpticalContact :
        aoBase,
        IActionSelect, IActionGet
    {
        public aoOpticalContact( ISessionContext ctx ) : base( ctx ) { }


        public object Select ( object query, object rec, string key, string param ) => doOpticalContact.Select( DefaultScope, ( rrTableQuery )query, ParamEncoder.DecodeKey( key ), param );
        public object Get ( string key, string param )
        {
            dorOpticalContact rec = DataAccess<doOpticalContact>().Get( DefaultScope, ParamEncoder.DecodeKey( key ) );


            // A missing record gives a null result rather than an empty wrapper.
            return ( object )( rec == null ? ( doaOpticalContact )null : new doaOpticalContact( rec ) );
        }
    }

    public class boOpticalContact :
        boBaseRecord<aoOpticalContact>
    {
        public readonly ContextHelper CH;


        public boOpticalContact( IBusinessContext ctx ) : base( ctx )
        {
            CH = new ContextHelper( Context );
        }


        public borOpticalContact Get ( int ID )
        {
            doaOpticalContact doa = ( doaOpticalContact )GetRecord( ParamEncoder.EncodeKey( ID ) );

            // Returns null both when no wrapper came back and when the wrapper holds no record, so
            // callers need only a null check.
            return ( doa == null || doa.REC == null ? null : new borOpticalContact( this, doa ) );
        }
    }
    public class boOpticalContacts :
        boListView<borOpticalContact, dorOpticalContactBase, aoOpticalContact>
    {
        public readonly ContextHelper CH;


        public boOpticalContacts( IBusinessContext ctx ) : base( ctx )
        {
            CH = new ContextHelper( Context );
        }


        protected override rrTable GetTable () => TableSchema.Blank( "RROPT_ContactDetail", "AccountNumber" );
        protected override borOpticalContact CreateRec ( dorOpticalContactBase dor ) => new borOpticalContact( this, dor );
    }
}
