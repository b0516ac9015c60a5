/*
 * Fetches the data for the customer statement report. Select checks its arguments, opens a
 * connection and passes it to BaseSelect. BaseSelect fills an account buffer on that connection,
 * reads customers and ledger entries against it, and then drops the buffer on the same connection.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Resources;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Represents the action object of the <see cref="rohCustomerStatement"/> report object.
    /// </summary>
    /// <seealso cref="rorCustomerStatement"/>
    public class aoCustomerStatement : aoBase, IActionSelect
    {

        public aoCustomerStatement(ISessionContext ctx) : base(ctx) { }

        #region IActionSelect interface implementation

        public object Select(object query, object rec, string key, string param)
        {
            if (query == null)
                throw new ArgumentNullException("query");
            if (rec == null)
                throw new ArgumentNullException("record");
            // param is read as the integer period. Convert.ToInt32 returns 0 for a null string and
            // throws on non-numeric text. The connection is disposed once BaseSelect returns.
            using (SqlDatabaseConnection cn = this.OpenConnection())
                return this.BaseSelect(cn, (rrTableQuery)query, (datCustomerStatement)rec, Convert.ToInt32(param));
        }

        #endregion

        #region Select methods

        private roaCustomerStatement BaseSelect(SqlDatabaseConnection cn, rrTableQuery query, datCustomerStatement data, int period)
        {

            roaCustomerStatement obj = new roaCustomerStatement();

            // If no account matches the filter, Customer and Ledger are never assigned, but the
            // buffer is still dropped below.
            if (doAccountList.CreateBuffer(cn, query, "A.BillingAccount = 0 AND A.Status < 4") > 0)
            {

                TimeSpan timeOfDay = new TimeSpan(23, 59, 59);

                // Moves the closing date to 23:59:59 so entries from that whole day fall in range;
                // this changes the caller's data object. The string round trip relies on the
                // current culture's date format, and Value throws if ClosingDate is empty.
                data.ClosingDate = Convert.ToDateTime(data.ClosingDate.Value.ToShortDateString() + " " + timeOfDay);
            
                obj.Customer = doCustomerReport.SelectCustomers(cn, data.ClosingDate, period).ToArray();
            
                obj.Ledger = doCustomerReport.SelectLedgerEntries(cn, data.StartingDate, data.ClosingDate).ToArray();
            }

            doAccountList.DropBuffer(cn);
            
            return obj;

        }

        #endregion

    }

}
