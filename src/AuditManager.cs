/*
 * Writes one audit entry holding the session's user ID, a store ID (0 unless given) and a
 * transaction ID inside the caller's scope, and returns the result of the insert.
 */
using MELDADEX.AR.DB;
using MELDADEX.APP.BO;

namespace MELDADEX.RMS.AR.BO
{
    public static class AuditManager
    {

        public static int Create(MELDADEX.APP.DB.SqlDatabaseScope scope, ISessionContext ctx, int TransactionID, int storeID = 0)
        {
            dorAuditEntry rec = new dorAuditEntry();
            rec.UserID = ((IBusinessContext)ctx).Access.UserID;
            rec.StoreID = storeID;
            rec.TransactionID = TransactionID;
            return doAuditEntry.Insert(scope, rec);
        }
    }
}
