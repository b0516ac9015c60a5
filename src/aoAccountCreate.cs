/*
 * Creates an account from a recAccountLink and links it to its owner inside one database
 * transaction. Post opens the transaction, and CreateInternal saves the account. For a customer
 * link with a Guid id, it also inserts the customer row if it is missing. DoLink then writes the
 * link row and, for customer links, copies the account number to the customer when a custom field
 * is configured. Commit is reached only if every step returns without throwing.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
namespace MELDADEX.RMS.AR.BO
{
	public class aoAccountCreate : aoBase, IActionPost
	{
		public aoAccountCreate( ISessionContext ctx ): base( ctx ) {}

		/// <summary>
		/// Saves the account of the recAccountLink and links it in one transaction; returns the
		/// saved account.
		/// </summary>
		public object Post( object rec, string key, string param )
		{
			doaAccount result;
			using ( SqlDatabaseScope db = BeginTran() )
			{
				result = CreateInternal( db, ( recAccountLink )rec );
				db.Commit();
			}
			return result;
		}

		doaAccount CreateInternal( SqlDatabaseScope scope, recAccountLink record )
		{
			// Rejects the input before any write, so nothing is saved for a record without an
			// Account.
			if ( record == null || record.Account == null ) throw new ArgumentNullException( "record" );
			aoAccount accounts = new aoAccount( Context );
			doaAccount created = accounts.Create( scope, record.Account );
			// The customer row is only ensured when LinkID actually holds a Guid.
			if ( record.Type == AccountLinkType.Customer && record.LinkID is Guid )
				doRmsCustomer.InsertIfNotExistCustomer( scope, record.LinkID, record.StoreID, record.Account.REC );
			DoLink( scope, record.LinkID, record.Type, created.REC.ID, created.REC.Number );
			return created;
		}

		public void DoLink( SqlDatabaseScope scope, dynamic linkID, AccountLinkType linkType,  
			int id, string number )
		{
			// A zero int or empty Guid means there is no owner, so neither the link row nor the
			// custom field is written.
			if ( linkID is int && ( linkID == 0 ) ) return;
			if ( linkID is Guid && linkID == Guid.Empty ) return;
			DataAccess<doAccountLink>().Insert( scope, linkID, linkType, id );
			var ch = new ContextHelper( Context );
			int customField = ch.Settings.Account.CustomField;
			// A setting of 0 turns off copying the account number.
			if ( customField == 0 ) return;
			if ( linkType != AccountLinkType.Customer ) return;
			doRmsCustomer.LinkAccount( scope, linkID, number, customField );
		}
	}
}
