/*
 * Drives a customer import worksheet in two passes, both run on a background worker. Prepare
 * selects source rows with the "B" variant in balance mode and "A" otherwise, matches each
 * account-mode row to an existing account, and loads the rows as items. Commit then posts
 * qualifying items one by one with the same variant and removes each posted item from the list.
 * Both passes suppress change notifications inside their loops and resume them in a finally block,
 * and the parameters stored by Prepare decide which mode Commit runs in.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;
using MELDADEX.RMS.BO;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Core;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO
{
	public class boRmsCustImport : boBaseWorksheet<borRmsCustImport, dorRmsCustImport, aoRmsCustImport>
	{
		readonly rrTable table;
		bodRmsCustImport parameters;
		/// <summary>
		/// ID of the item that was being posted when Commit failed; it is reset to zero by Validate
		/// and at the start of each Commit.
		/// </summary>
		int errorID;
        /// <summary>
        /// Shared with the parameter and row objects, which read settings and account group lookups
        /// through the parent's helper.
        /// </summary>
        public readonly ContextHelper CH;
        public readonly boAccount ACCOUNT;

		public boRmsCustImport(IBusinessContext ctx)
			: base(ctx)
		{
            CH = new ContextHelper(Context);
            ACCOUNT = new boAccount(Context);
			table = tsCustomer.Build(Context);
		}

        public bodRmsCustImport Parameters
        {
			get
            {
				return parameters;
			}
		}

		public rrTable Table
		{
			get
			{
				return table;
			}
		}

		public int ErrorID
		{
			get
			{
				return errorID;
			}
		}

        #region Folder

		/// <summary>
		/// Returns new parameters seeded from the account settings; the caller edits them and then
		/// passes them to Prepare.
		/// </summary>
		public bodRmsCustImport Init()
		{
			return new bodRmsCustImport(this);
		}

		#endregion

		#region Ledger

		public void Prepare(bodRmsCustImport param, rrTableQuery query, BackgroundWorker worker)
		{
			if (param == null) throw new ArgumentNullException("param");
			if (query == null) throw new ArgumentNullException("query");

			// The variant string picks the selection: "B" for a balance import and "A" for an
			// account import. A null result is handled only after the old items are cleared.
			dorRmsCustImport[ ] dors = (dorRmsCustImport[ ])this.BaseSelect(query, null, null, param.ImportBalance ? "B" : "A");
			// Cancelling at this point leaves the previous parameters and items untouched.
			if (worker.CancellationPending) return;
            
			// Stored before matching so that Commit can later read the chosen mode.
			parameters = param;
			this.ClearItems( );

            if (dors == null) return;

            boAccountFind finder = new boAccountFind(Context);
            try
            {
			    SuppressNotification( );

                borAccount account;
                borAccountBase contact;
                int i;
                int percent;
			    int prog = 0;
			    for ( i = 0; i < dors.Length; i++)
			    {
					if (worker.CancellationPending) return;
                    // Progress is reported only when the whole percent changes; with 3 rows the
                    // steps are 33, 66 and 100.
                    if (prog != (percent = ((i + 1) * 100 / dors.Length)))
                    {
                        prog = percent;
                        worker.ReportProgress(prog);
                    }

				    dorRmsCustImport dor = dors[ i ];
                    // Matching runs only for an account import; balance rows keep the link and
                    // action they were selected with.
                    if (!param.ImportBalance)
                    {
                        // When enabled, the RMS account number is tried first, and a hit overrides
                        // any code already on the row.
                        if (param.UseRmsNumber)
                        {
                            account = ACCOUNT.Get(dor.AccountNumber, true, borAccountViewMode.Base);
                            if (account != null)
                            {
                                dor.AccountID = account.ID;
                                dor.AccountCode = account.Number;
                            }
                        }

                        if (dor.AccountID == 0)
                        {
                            // With no code, fall back to a search by last name and company. With a
                            // code, keep it only if it resolves to an account; otherwise blank it.
                            if (string.IsNullOrEmpty(dor.AccountCode))
                            {
                                contact = finder.Find(dor.DetailName.Last, dor.Company);
                                if (contact != null)
                                {
                                    dor.AccountID = contact.ID;
                                    dor.AccountCode = contact.Number;
                                }
                            }
                            else
                            {
                                account = ACCOUNT.Get(dor.AccountCode, true, borAccountViewMode.Base);
                                if (account != null)
                                {
                                    dor.AccountID = account.ID;
                                }
                                else
                                {
                                    dor.AccountCode = string.Empty;
                                }
                            }
                        }

                        // Matched rows become Unlink and unmatched rows become Create, so every
                        // account-mode row leaves Prepare with one of these two actions.
                        if (dor.AccountID != 0)
                        {
                            dor.Action = RmsCustImportAction.Unlink;
                        }                           
                        else
                        {
                            dor.Action = RmsCustImportAction.Create;
                        }
                    }
					LoadItem(new borRmsCustImport(this, dor, param), true);
			    }                
            }
            finally
            {
                this.ResumeNotification();
            }
            worker.ReportProgress(100);
		}

		public void Validate( )
		{
			errorID = 0;
		}

		/// <summary>
		/// Returns how many items were posted, including when the run is cancelled midway; items
		/// already posted stay posted and stay removed.
		/// </summary>
		public int Commit(BackgroundWorker worker)
		{
			errorID = 0;
			int itemID = 0;
			
			int i;
			int percent;
			int num;
			int prog = 0;
			try
			{
				SuppressNotification( );
				borRmsCustImport item = null;
				int count = this.Count;
				num = 0;
				// The index advances only when an item is skipped, because ClearItem removes the
				// posted item and shifts the next one into slot i.
				for (i = 0; i < this.Count; )
				{
					if (worker.CancellationPending)
					{
						return num;
					}
					// i + num counts the items handled so far, so progress stays relative to the
					// starting count. With 4 items and the first one posted, the second pass
					// reports (0 + 1 + 1) * 100 / 4 = 50.
					if (prog != (percent = ((i + num + 1) * 100 / count)))
					{
						prog = percent;
						worker.ReportProgress(prog);
					}

					item = this [ i ];
                    itemID = item.ID;

                    // Balance mode posts only items flagged for balance import; account mode posts
                    // every item whose action is not None.
                    if (Parameters.ImportBalance)
                    {
                        if (item.ImportBalance)
                        {
                            this.BasePost(this._proxy.Pack(item), null, "B");
                            this.ClearItem(i);
                            num++;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else 
                    {
                        if (item.Action != RmsCustImportAction.None)
                        {
					        this.BasePost(this._proxy.Pack(item), null, "A");
                            this.ClearItem(i);
					        num++;
                        }
                        else 
                        {
                            i++;
                        }
                    }
				}

				worker.ReportProgress(100);
			}
			catch (Exception ex)
			{    
				// Records the failing item's ID for the caller before the exception propagates.
				errorID = itemID;
				throw ex;
			}
			finally
			{
			    ResumeNotification( );
			}
            return num;
		}

		#endregion
	}
}
