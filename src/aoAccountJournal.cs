/*
 * Posts account journal lines to the account ledger and applies them against open entries of the
 * opposite sign, inside a database transaction with one audit entry per call. Post picks a path
 * from the key: "B" posts a batch of lines under a shared header, "U" unapplies, "R" reverses, and
 * any other key creates or re-applies a single line. Line posting creates a ledger entry for each
 * nonzero payment and one more for the remainder. Each entry is then matched either against a
 * manual application list or against candidates listed by the journal data access in pages of 100.
 * Select only reads the journal list for a decoded key.
 */
using System;
using System.Collections.Generic;

using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.RMS.BO;
using MELDADEX.RMS.Common;
using MELDADEX.APP.Resources;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Declares no fields of its own and works only through the session context passed to the base.
	/// </summary>
	public class aoAccountJournal : aoBase,
		IActionSelect, IActionPost
	{
		public aoAccountJournal( ISessionContext ctx ) : base( ctx )
		{
		}

		//	IActionSelect
		public object Select( object query, object rec, string key, string param )
		{
			// Ignores query, rec and param; the key is decoded with ParamEncoder before the lookup
			// in the default scope.
			return DataAccess<doAccountJournal>().GetList( DefaultScope, ParamEncoder.DecodeKey( key ) );
		}
		//	

		//	IActionPost
		public object Post( object rec, string key, string param )
		{
			// A null record is rejected before dispatch; a record of the wrong type becomes null
			// through the as-casts below and is rejected by the chosen overload.
			if( rec == null )
				throw new ArgumentNullException( "record" );

			// Only the exact key "B" selects the batch path; for single lines the same key is
			// passed on as the option, so "U" and "R" pick update and reverse, and any other
			// value, null included, creates or edits.
			bool batch = ( key == "B" );
			return batch ?
				Post( rec as doaAccountJournalBatch ) :
				Post( rec as doaAccountJournal, key );
		}

		private object Post( object rec, string opt )
		{
			doaAccountJournal rd = rec as doaAccountJournal;
			if( rd == null || rd.REC == null )
				throw new ArgumentNullException( "record" );

			using( SqlDatabaseScope scope = BeginTran( true ) )
			{
				// The audit entry is created inside the transaction with batch ID 0 and the line's
				// store, and its ID is stamped on every ledger entry touched below.
				int entryID = AuditManager.Create( scope, Context, 0, rd.REC.StoreID );

				switch( opt )
				{
					case "U":
						rd = Update( scope, rd, entryID );
						break;

					case "R":
						rd = Reverse( scope, rd, entryID );
						break;

					default:
						rd = Put( scope, rd, null, entryID );
						break;
				}

				// save changes
				scope.Commit();
			}

			return rd;
		}

		private object Post( object rec )
		{
			doaAccountJournalBatch rd = rec as doaAccountJournalBatch;
			if( rd == null || rd.REC == null || rd.Journal == null )
				throw new ArgumentNullException( "batch" );

			// All lines are checked before the transaction opens, so one missing record fails the
			// whole batch before anything is written.
			foreach( doaAccountJournal rj in rd.Journal )
			{
				if( rj.REC == null )
					throw new ArgumentNullException( "record" );
			}

			using( SqlDatabaseScope scope = BeginTran( true ) )
			{
				// For a batch the audit entry carries the header ID and store 0, and every line
				// shares it.
				int entryID = AuditManager.Create( scope, Context, rd.REC.ID, 0 );

				foreach( doaAccountJournal rj in rd.Journal )
				{
					Put( scope, rj, rd.REC, entryID );
				}

				// The transaction is posted only for a nonzero header ID; with ID 0 the lines are
				// still posted and committed.
				if( rd.REC.ID != 0 )
				{
					doTransaction.Post( scope, rd.REC.ID );
				}

				// save changes
				scope.Commit();
			}

			return null;
		}

		/// <summary>
		/// A line with ID 0 creates new ledger entries, while a nonzero ID reopens that existing
		/// entry; in both cases the resulting entry is applied unless it is on hold.
		/// </summary>
		private doaAccountJournal Put( SqlDatabaseScope scope,
			doaAccountJournal rd, dorAccountJournalBatch batch, int entryID )
		{
			boAccountLedger bo = new boAccountLedger( Context );
			dorAccountJournal rx = rd.REC;

			borAccount acc = bo.Account.Get(
				rx.AccountID, borAccountViewMode.Base
			);
			if( acc == null )
				throw new ValidationException( ResAppText.ValueNotExist(
					rhAccount.TableName, rhSysRecord.Field.ID, rx.AccountID
				) );

			// The account validates the posting date, and the returned date is what every ledger
			// entry and application below uses.
			DateTime date = acc.ValidateDate( rx.PostingDate );

			borAccountLedgerEdit le;

			if( rx.ID == 0 )
			{
				//
				//	1. create account ledger
				//

				decimal apAmount = 0, apLCY = 0, apACY = 0;

				// Each nonzero payment becomes its own ledger entry that is applied at once; the
				// running totals apAmount, apLCY and apACY are later subtracted from the remainder
				// entry.
				dorAccountJournalPayment[] pm = rd.Payment;
				if( pm != null )
				{
					for( int n = 0; n < pm.Length; n++ )
					{
						dorAccountJournalPayment pt = pm[n];
						if( pt.Amount != 0 )
						{
							DateTime ledgerdate = date;
							AccountApplicationMethod method = rx.ApplicationMethod;

							decimal ldramount = pt.Amount;
							decimal ldrLCY, ldrACY;
							// When the payments so far reach the line balance exactly, this
							// payment takes whatever LCY and ACY remain so the split sums to the
							// line totals; otherwise LCY and ACY both equal the payment amount.
							// Example: balance 100 with payments 60 and 40 gives 60/60, then
							// BalanceLCY - 60 and BalanceACY - 60.
							if( apAmount + ldramount == rx.Balance ) // apply full remaining balance in ledger currency 
							{
								ldrLCY = rx.BalanceLCY - apLCY;
								ldrACY = rx.BalanceACY - apACY;
							}
							else
							{
								ldrLCY = ldramount;
								ldrACY = ldramount;
							}

							// create ledger
							le = bo.CreateEdit();
							le.AuditEntryID = entryID;
							le.ProcessJournalLine( rx, batch, pt, ledgerdate );
							le.ProcessBalances( ldramount, ldrLCY, ldrACY );
							le.LogCreatePosted();
							// After saving, the payment entry is applied at its own posting date
							// with no manual list, so under the manual method nothing is matched
							// for it.
							le.Update();

							// apply
							Put( scope, bo, le, le.PostingDate, le.Reference, method, null );

							apAmount += ldramount;
							apLCY += ldrLCY;
							apACY += ldrACY;
						}
					}

					// Rejects payments that overshoot the balance in its own direction: balance
					// 100 with payments 60 and 50 leaves -10, and -10 × 100 < 0 throws; an exact
					// match or an underpayment passes.
					if( ( rx.Balance != apAmount ) && ( rx.Balance - apAmount ) * rx.Balance < 0 )
						throw new ValidationException( ResAppText.ValueMustPositive( rhAccountLedger.Field.Balance ) );
				}

				// The remainder entry takes the line amounts and balances minus what the payments
				// already took; with no payments it carries the full line.
				le = bo.CreateEdit();
				le.AuditEntryID = entryID;
				le.ProcessJournalLine( rx, batch, null, date );
				le.ProcessBalances(
					rx.Amount - apAmount, rx.AmountLCY - apLCY, rx.AmountACY - apACY,
					rx.Balance - apAmount, rx.BalanceLCY - apLCY, rx.BalanceACY - apACY
				);
				le.LogCreatePosted();
				le.Update();

				// The new ledger ID is written back into the record, so the returned wrapper
				// carries it to the caller.
				rx.ID = le.ID;
			}
			else
			{
				//
				//	2. edit account ledger
				//

				le = bo.Edit( rx.ID );
				if( le == null )
					throw new ValidationException( ResAppText.ValueNotExist(
						rhAccountLedger.TableName, rhSysRecord.Field.ID, rx.ID
					) );

				// An existing entry is reused only while open and not on hold; otherwise the
				// validation error names its ID.
				if( !le.Open )
					throw new ValidationException( ResArText.Text(
						"VAL_LEDGERE_OPEN1", rx.ID
					) );
				if( le.HoldReasonID != 0 ) // no amount
					throw new ValidationException( ResArText.Text(
						"VAL_LEDGERE_HOLD1", rx.ID
					) );

				le.LogCreatePosted();
				le.AuditEntryID = entryID;
			}

			//
			//	Apply
			//

			if( le.HoldReasonID == 0 ) // no amount
			{
				// The manual application list from the request is used only here, for the main
				// entry.
				Put( scope, bo, le, date, rx.Reference, rx.ApplicationMethod, rd.Application );
			}

			return new doaAccountJournal( rx );
		}

		/// <summary>
		/// Pending balance, LCY and ACY start at e's balances and shrink with each successful
		/// match. Matches come from the IDs and amounts in appc under the manual method, or
		/// otherwise from ListEntriesToApply.
		/// </summary>
		private static void Put(
			SqlDatabaseScope scope,
			boAccountLedger w,			// header with open ledger(s)
			borAccountLedgerEdit e,		// open ledger
			DateTime pd, string rf,		// posting date, reference
			AccountApplicationMethod m,	// application method
			recAccountJournalApplication[] appc	// manual application
		)
		{
			//  1. get maximum amount for this ledger in LCY and ACY
			decimal rmnAmount = e.Balance;
			decimal pndLCY = e.BalanceLCY;
			decimal pndACY = e.BalanceACY;

			int n = 0;
			// Under the manual method a null list applies nothing.
			if( m == AccountApplicationMethod.Manual )
			{
				if( appc != null )
				{
					//  2.
					for( int i = 0; i < appc.Length; i++ )
					{
						recAccountJournalApplication c = appc[i];

						//  2.1. edit reference ledger
						borAccountLedgerEdit o = w.Edit( c.ID );
						if( Put( e, ref rmnAmount, ref pndLCY, ref pndACY, o, w.RoundAmount( c.Amount ), pd, rf ) )
							n++;
					}
				}
			} 
			else 
			{
				bool last = false;
				// Fetches candidates in pages of 100, filtered by account, opposite sign and
				// posting date up to pd; a page shorter than 100 is the last, and the loop also
				// stops once pndACY reaches zero.
				while( pndACY != decimal.Zero && !last )
				{
					// apply for this amount
					List<int> seq = doAccountJournal.ListEntriesToApply(
						scope, e.AccountID, e.Positive == false, pd, 100
					);

					// finish
					last = ( seq.Count < 100 );

					//2
					for( int i = 0; i < seq.Count && pndACY != decimal.Zero; i++ )
					{
						//  2.1. edit reference ledger
						borAccountLedgerEdit o = w.Edit( seq[i] );
						if( Put( e, ref rmnAmount, ref pndLCY, ref pndACY, o, null, pd, rf ) )
							n++;
					}
				}
			}

			// With no match nothing is booked on e; otherwise the differences between the pending
			// values and e's balances are booked by ApplyLedgerToJournal and committed under
			// -e.ID.
			if( n > 0 )
			{
				int applicationID = e.ApplyLedgerToJournal(
					pd, rf, ( rmnAmount - e.Balance ),
					(pndLCY - e.BalanceLCY),
					(pndACY - e.BalanceACY)
				);
				doAccountJournal.CommitApplication( scope, -e.ID, applicationID );
			}
		}

		/// <summary>
		/// The target must exist, be open, not on hold, have the opposite sign and a posting date
		/// no later than pdt. Otherwise the pending values stay unchanged and false is returned.
		/// </summary>
		private static bool Put(
			borAccountLedgerEdit s,		// ledger to apply
			ref decimal rmnAmount,		// remaining balance
			ref decimal pndLCY,			// still to apply
			ref decimal pndACY,			// still to apply in ACY
			borAccountLedgerEdit e,		// ledger to apply on
			decimal? amt,				// amount to apply
			DateTime pdt, string rfc	// posting date, reference
		)
		{
			decimal p1 = 0, p2 = 0;
			if( e != null && e.Open && e.HoldReasonID == 0 &&
				e.Positive != s.Positive && e.PostingDate.Date <= pdt.Date )
			{
				e.LogCreatePosted();
				e.AuditEntryID = s.AuditEntryID;

				//  2.2. rounded amount to apply
				decimal a = RoundAmount( pndACY, e.BalanceACY, amt );
				if( a != decimal.Zero )
				{
					// When the rounded amount takes all pending ACY, the remaining balance and LCY
					// are used whole so no residue stays behind; partial matches move the ACY
					// amount as both balance and LCY.
					if( pndACY == a ) // last one
					{
						p1 = rmnAmount;
						p2 = pndLCY;
					}
					else
					{
						p1 = a;
						p2 = a;
					}

					//  2.3. apply entries
					e.UpdateApplication( s, pdt, rfc, p1, p2, a, -s.ID );

					rmnAmount = ( rmnAmount - p1 );
					pndLCY = ( pndLCY - p2 );
					pndACY = ( pndACY - a );
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns how much of pending may be applied against balance, signed like pending, or
		/// zero. Same sign, or zero on either side, gives zero. The cap is the smaller magnitude:
		/// pending 20 against -30 gives 20, pending 50 against -30 gives 30. A request of the wrong
		/// sign or zero gives zero; one beyond the cap is cut, so with cap 20 a request of 25 gives
		/// 20 and 15 stays 15.
		/// </summary>
		private static decimal RoundAmount( decimal pending, decimal balance, decimal? amount )
		{
			if( pending * balance >= decimal.Zero )
				return decimal.Zero;

			decimal max = Math.Abs( pending ) < Math.Abs( balance ) ? pending : -balance;

			if( !amount.HasValue )
				return max;

			if( pending * amount.Value <= decimal.Zero )
				return decimal.Zero;

			return ( max - amount.Value ) * max < decimal.Zero ? max : amount.Value;
		}

		/// <summary>
		/// Each counterpart entry undoes its details and returns the amount, then the main entry
		/// undoes its side, which must equal the negated total or the call fails. Example:
		/// counterparts returning 30 and 20 need the main entry to return -50.
		/// </summary>
		private doaAccountJournal Update( SqlDatabaseScope scope, doaAccountJournal rd, int entryID )
		{
			boAccountLedger bo = new boAccountLedger( Context );
			dorAccountJournal rx = rd.REC;

			borAccount acc = bo.Account.Get(
				rx.AccountID, borAccountViewMode.Base
			);
			if( acc == null )
				throw new ValidationException( ResAppText.ValueNotExist(
					rhAccount.TableName, rhSysRecord.Field.ID, rx.AccountID
				) );

			DateTime date = acc.ValidateDate( rx.PostingDate );

			//
			//	1. edit account ledger
			//
			if( rx.UnapplyEntryID == 0 )
				throw new ValidationException( ResAppText.ValueRequired(
					rhAccountJournal.TableName, rhAccountJournal.Field.UnapplyEntryID
				) );

			borAccountLedgerEdit le = bo.Edit( rx.ID );
			if( le == null )
				throw new ValidationException( ResAppText.ValueNotExist(
					rhAccountLedger.TableName, rhSysRecord.Field.ID, rx.ID
				) );

			if( le.HoldReasonID != 0 ) // no amount
				throw new ValidationException( ResArText.Text(
					"VAL_LEDGERE_HOLD1", rx.ID
				) );

			le.LogCreatePosted();
			le.AuditEntryID = entryID;

			// Counterparts are listed by the unapply entry ID in the same transaction; any missing
			// or held counterpart fails the whole unapply.
			List<int> waitlist = doAccountJournal.ListEntriesToUnapply(
				scope, rx.UnapplyEntryID
			);

			decimal totalApplied = 0;
			foreach( int idx in waitlist )
			{
				borAccountLedgerEdit w = bo.Edit( idx );
				if( w == null )
					throw new ValidationException( ResAppText.ValueNotExist(
						rhAccountLedger.TableName, rhSysRecord.Field.ID, idx
					) );

				if( w.HoldReasonID != 0 ) // no amount
					throw new ValidationException( ResArText.Text(
						"VAL_LEDGERE_HOLD1", w.ID
					) );

				w.LogCreatePosted();
				w.AuditEntryID = le.AuditEntryID;
				totalApplied += w.UnapplyAppliedDetails(
					le, date, rx.Reference, rx.UnapplyEntryID, rx.UndoReasonID
				);
			}

			if( le.UnapplyDetail(
				date, rx.Reference, rx.UnapplyEntryID, rx.UndoReasonID
			) != -totalApplied )
				throw new ValidationException( ResArText.Text(
					"VAL_LEDGERE_UNAPPLY"
				) );

			return new doaAccountJournal( rx );
		}

		/// <summary>
		/// Reversal needs a nonzero undo reason and an existing ledger entry, then reverses that
		/// entry at the validated date.
		/// </summary>
		private doaAccountJournal Reverse( SqlDatabaseScope scope, doaAccountJournal rd, int entryID )
		{
			boAccountLedger bo = new boAccountLedger( Context );
			dorAccountJournal rx = rd.REC;

			borAccount acc = bo.Account.Get(
				rx.AccountID, borAccountViewMode.Base
			);
			if( acc == null )
				throw new ValidationException( ResAppText.ValueNotExist(
					rhAccount.TableName, rhSysRecord.Field.ID, rx.AccountID
				) );

			DateTime date = acc.ValidateDate( rx.PostingDate );

			//
			//	1. reverse account ledger
			//
			if( rx.UndoReasonID == 0 )
				throw new ValidationException( ResAppText.ValueRequired(
					rhAccountJournal.Field.UndoReasonID
				) );

			borAccountLedgerEdit le = bo.Edit( rx.ID );
			if( le == null )
				throw new ValidationException( ResAppText.ValueNotExist(
					rhAccountLedger.TableName, rhSysRecord.Field.ID, rx.ID
				) );

			le.LogCreatePosted();
			le.AuditEntryID = entryID;
			le.ReverseJournalLine( date, rx.Reference, rx.UndoReasonID );

			return new doaAccountJournal( rx );
		}
		//	
	}
}
