/*
 * Serves a customer import: Select reads candidate rows through doRmsCustImport, and Post applies
 * one edited row inside a single transaction. With parameter "B" the row's balance is posted as a
 * journal entry and the customer's balance is closed. Any other parameter links the row to an
 * existing account or to a newly created one. Both paths key the customer by AutoID on SQL Server
 * and by ID otherwise.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.RMS.DB;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Core;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Resources;
using MELDADEX.RMS.BO;

namespace MELDADEX.RMS.AR.BO {

    #region Import Server

    public class aoRmsCustImport : aoBase, IActionSelect, IActionPost {

        public aoRmsCustImport(ISessionContext ctx) : base(ctx) { }

        public object Select(object query, object rec, string key, string param) {
            ContextHelper help = new ContextHelper(base.Context);
            // Parameter "B" selects balance-only rows, and the configured account custom field
            // number is passed through to the query.
            return doRmsCustImport.Select(base.DefaultScope, (rrTableQuery)query, param == "B", help.Settings.Account.CustomField);
        }

        public object Post(object rec, string key, string param) {
            dorRmsCustImport dor;
            if (rec == null) throw new ArgumentNullException("record");
            dor = (dorRmsCustImport)rec;
            // Both paths run in this one scope, and Commit is reached only if the chosen path
            // returns without throwing.
            using (SqlDatabaseScope sdc = base.BeginTran(true)) {
                if (param == "B") {
                    PostBalanceOnly(sdc, dor);
                }
                else { 
                    PostLink(sdc, dor);
                }
                sdc.Commit();
            }
            return null;
        }

        private void PostLink(SqlDatabaseScope sdc, dorRmsCustImport dor) {
            boAccount boa;
            int number;
            // Rows marked None are skipped without error and without a link.
            if (dor.Action == RmsCustImportAction.None) return;
            boa = new boAccount(base.Context);
            if (dor.Action == RmsCustImportAction.Link) {
                // Link mode needs the chosen account to exist; its number becomes the code stored
                // on the link.
                borAccount acct = boa.Get(dor.AccountID, borAccountViewMode.Base);
                if (acct == null) throw new ValidationException(string.Format(AppResource.MSG_LINKCUST_ACCOUNT, dor.AccountNumber));
                dor.AccountCode = acct.Number;
            }
            else {
                // Any other action creates a new account from the row, taking the store account
                // number only when UseRmsNumber is set. The saved ID and number are written back
                // to the row for the link.
                borAccountEdit bor = boa.Init();
                if (dor.UseRmsNumber) bor.Number = dor.AccountNumber;
                bor.Type = dor.AccountType;
                bor.Company = dor.Company;
                bor.CopyName(dor.DetailName);
                bor.CopyAddress(dor.Address);
                bor.GroupID = dor.GroupID;
                bor.Update();
                dor.AccountID = bor.ID;
                dor.AccountCode = bor.Number;
            }
            number = dor.ID;
            // Example: on SQL Server a row with ID 12 and AutoID 340 is linked under 340.
            if (AppSettings.Database.DatabaseType == global::MELDADEX.APP.Core.Shared.Contracts.DatabaseType.SqlServer) number = dor.AutoID;
            new aoAccountCreate(base.Context).DoLink(sdc, number, AccountLinkType.Customer, dor.AccountID, dor.AccountCode);
        }

        private void PostBalanceOnly(SqlDatabaseScope sdc, dorRmsCustImport dor) {
            boAccountJournal boa;
            borAccountJournal book;
            int baseID;
            DateTime? postingDate;
            // A zero balance posts nothing and closes nothing.
            if (dor.AccountBalance == decimal.Zero) return;
            postingDate = dor.PostingDate;
            // A non-zero balance needs a posting date; it dates the journal entry, the adjustments
            // and the closing.
            if (postingDate == null) throw new ValidationException(ResAppText.ValueNotBlank(rhAccountJournal.TableName, rhAccountJournal.Field.PostingDate));
            baseID = ApplicationSession.Configuration.StoreID;
            boa = new boAccountJournal(base.Context, baseID);
            book = boa.Init();
            book.CustomerID = dor.AccountID;
            book.PostingDate = postingDate.Value;
            book.Amount = dor.AccountBalance;
            book.Reference = dor.Reference;
            book.Description = dor.Description;
            book.Post();
            // When the stored descriptor number is below 3, each receivable with a non-zero
            // balance for the customer gets an Adjust history row for the negated balance,
            // commented with Reference or, when that is empty, Description. Its balance is then
            // set to zero. Example: Balance 40 gives a history Amount of -40.
            if (((BusinessContext)base.Context).Storage.Read<DescriptorRms>().Number < 3) {
                dorAccountReceivable[] list = doAccountReceivable.Select(sdc, (rrTableQuery)null, "(CustomerID = @ID) AND (Balance <> 0)",
                    new SqlParamValue("@ID", dor.ID));
                // A null result returns here, so CloseBalance below is not reached.
                if (list == null) return;
                doAccountReceivable receivables = DataAccess<doAccountReceivable>();
                doAccountReceivableHistory histories = DataAccess<doAccountReceivableHistory>();
                foreach (dorAccountReceivable it in list) {
                    dorAccountReceivableHistory row = new dorAccountReceivableHistory();
                    row.StoreID = it.StoreID;
                    row.AccountReceivableID = it.ID;
                    row.Amount = -(it.Balance);
                    if (String.IsNullOrEmpty(dor.Reference)) row.Comment = dor.Description;
                    else row.Comment = dor.Reference;
                    row.Date = (DateTime)postingDate;
                    row.HistoryType = AccountReceivableHistoryType.Adjust;
                    histories.Insert(sdc, row);
                    it.Balance = decimal.Zero;
                    receivables.Modify(sdc, it);
                }
            }
            // The same ID-or-AutoID choice as in PostLink picks the customer whose balance
            // CloseBalance closes at the posting date.
            baseID = dor.ID;
            if (AppSettings.Database.DatabaseType == global::MELDADEX.APP.Core.Shared.Contracts.DatabaseType.SqlServer) baseID = dor.AutoID;
            global::MELDADEX.AR.DB.doRmsCustomer.CloseBalance(sdc, baseID, (DateTime)postingDate);
        }
    }

    #endregion

}
