using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{

    /// <summary>
    /// Represents the action object of the account report.
    /// </summary>
    /// <seealso cref="rohAccountBalance"/>
    public class aoAccountReport : aoBase, IActionSelect
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="aoAccountReport"/> class.
        /// </summary>
        /// <param name="ctx">A session context instance to access globals.</param>
        public aoAccountReport(ISessionContext ctx) : base(ctx) { }

        #region Helper methods

        /// <summary> 
        /// Selects the accounts for the account balance report.
        /// </summary>
        /// <param name="scope">Reference to the database scope.</param> 
        /// <returns>The list of selected accounts.</returns>
        private object BaseSelect(SqlDatabaseScope scope, rrTableQuery query, datAccountBalance data)
        {
            // Lists only non-billing accounts with status below 4, the same filter the aging and
            // statement selects use.
            List<dorAccountBase> list = doAccountList.Select(scope, query, "A.BillingAccount = 0 AND A.Status < 4");
            // Unless AllAccounts is set, accounts with a null or zero balance are dropped.
            // Negative balances stay.
            return data.AllAccounts ? list : list.Where(p => p.Balance.HasValue && p.Balance.Value != decimal.Zero).ToList();
        }

        /// <summary>
        /// Selects the accounts and their aging for the account aging report.
        /// </summary>
        /// <param name="cn">The database connection.</param> 
        /// <returns>A new instance of the <see cref="roaAccountAging"/> class.</returns>
        private object BaseSelect(SqlDatabaseConnection cn, rrTableQuery query, datAccountAging data)
        {

            // The account and aging selects run only when the buffer holds at least one account.
            // Otherwise the returned object has null Account and Aging.
            bool hasAccounts = doAccountList.CreateBuffer(cn, query, "A.BillingAccount = 0 AND A.Status < 4") > 0;
            
            roaAccountAging obj = new roaAccountAging();

            if (hasAccounts)
            {
            
                obj.Account = doAccountReport.SelectAccounts(cn, data.ClosingDate).ToArray();
            
                obj.Aging = doAccountReport.SelectAging(cn, data.ClosingDate, 30).ToArray();
            
            }

            doAccountList.DropBuffer(cn);

            return obj;
        }

        #endregion

        #region IActionSelect interface implementation

        /// <summary>  
        /// Retrieves the data of the account report.
        /// </summary>
        /// <param name="query">A <see cref="rrTableQuery">report query definition</see>.</param>
        /// <param name="rec">A record instance to retrieve the information.</param>
        /// <param name="key">The retrieve method.</param>
        /// <param name="param">Optional search parameters</param> 
        /// <returns>An instance of the requested type.</returns>
        public object Select(object query, object rec, string key, string param)
        {

            if (query == null)
                throw new ArgumentNullException("query");

            if (rec == null)
                throw new ArgumentNullException("record");

            // An empty or null param selects the balance report, and any other value selects the
            // aging report. rec must then be datAccountBalance or datAccountAging, or the cast
            // throws InvalidCastException.
            if (string.IsNullOrEmpty(param))
            {

                // Call the base method for account balance report.
                return this.BaseSelect(base.DefaultScope, (rrTableQuery)query, (datAccountBalance)rec);

            }
            else
            {

                // Call the base method for account aging report.
                using (SqlDatabaseConnection cn = this.OpenConnection())
                    return this.BaseSelect(cn, (rrTableQuery)query, (datAccountAging)rec);

            }


        }

        #endregion

    }

}
