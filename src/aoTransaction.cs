/*
 * Turns receipt numbers into order or transaction IDs, and posts transactions. For invoices,
 * posting also updates the customer's balance and settles the linked receivable or payment, all in
 * one database scope. Get needs no scope of its own, while Post opens one and commits only after
 * every step has run.
 */
using System;

using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.AR.BO
{
    public class aoTransaction:aoBase, IActionGet, IActionPost
    {
        public aoTransaction(ISessionContext ctx) : base(ctx) { }

        /// <summary>
        /// The param picks the lookup: "O" tries orders only, "T" tries transactions only, and null
        /// or empty tries orders first and then transactions. An order found with an empty param is
        /// returned negated so the caller can tell it from a transaction. For example, order 42
        /// gives -42 with an empty param and 42 with "O". Any other param returns 0.
        /// </summary>
        public object Get(String key, String param)
        {
            int id = 0;
            if (String.IsNullOrEmpty(param) || param == "O") id = doRmsV3Helper.ReceiptNumberToOrderID(this.DefaultScope, key);
            if (id == 0)
            {
                if (String.IsNullOrEmpty(param) || param == "T") id = doRmsV3Helper.ReceiptNumberToTransactionID(this.DefaultScope, key);
            }
            else
            {
                if (String.IsNullOrEmpty(param)) id = -id;
            }
            return id;
        }

        /// <summary>
        /// Commit is reached only if the insert and every invoice step succeed. The same record
        /// object that was passed in is returned.
        /// </summary>
        public object Post(object rec, String key, String param)
        {
            if (rec == null) throw new ArgumentNullException("record");
            dorTransaction dor = (dorTransaction)rec;
            using (SqlDatabaseScope scope = this.BeginTran())
            {
                doTransaction da = this.DataAccess<doTransaction>();
                da.Insert(scope, dor);
                if (dor.DocumentType == TransactionDocType.Invoice)
                {
                    doRmsCustomer.AdjustBalance(scope, dor.CustomerID, dor.Balance, dor.PostingDate);
                    // Stored descriptor numbers below 3 delete the receivable and mark the
                    // payment. Higher numbers delete the payment, passing the balance instead.
                    if (((BusinessContext)this.Context).Storage.Read<DescriptorRms>().Number < 3)
                    {
                        if (dor.ReceivableID != 0) doRmsCustomer.DeleteReceivable(scope, dor.ReceivableID);
                        if (dor.DocumentID != 0) doRmsCustomer.MarkPayment(scope, dor.DocumentID);
                    }
                    else
                    {
                        if (dor.DocumentID != 0) doRmsCustomer.DeletePayment(scope, dor.DocumentID, dor.Balance);
                    }
                }
                scope.Commit();
            }
            return dor;
        }
    }
}
