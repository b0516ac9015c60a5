/*
 * Serves the payment-terms table through three actions. Select returns a list, Get finds one
 * record by an encoded key, and Post saves or deletes one record inside a transaction. After a
 * Post that succeeds, the record's change flags are cleared. In a server context the cached
 * loPaymentTerms lookup is also reset, so the next lookup reloads it.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
    public class aoPaymentTerms : aoBase, IActionSelect, IActionGet, IActionPost
    {
        public aoPaymentTerms(ISessionContext ctx) : base (ctx)
        {}

        public object Select(object query, 
                             object rec, 
                             string key, 
                             string param)
        {
            // The key is decoded to a number before the list query runs. The query argument must
            // be an rrTableQuery, or the cast throws.
            return DataAccess<doPaymentTerms>().GetList(DefaultScope,
                                                        (rrTableQuery)query, 
                                                        ParamEncoder.DecodeKey(key),
                                                        param);
        }

        public object Post(object rec, 
                           string key,
                           string param)
        {
            if (rec == null)
                throw new ArgumentNullException("record");

            dorPaymentTerms dor = (dorPaymentTerms)rec;
            using (SqlDatabaseScope scope = BeginTran())
            {
                // A null or empty key saves the record through Insert. Any other key deletes it.
                if (String.IsNullOrEmpty(key))
                        Insert(scope, dor);
                else  Delete(scope, dor);
                // Commit is reached only when Insert or Delete returned without throwing.
                // AcceptChanges below runs after it, so a failed save keeps its change flags.
                scope.Commit();                
            }
            dor.AcceptChanges();
            
            if (Context.Descriptor.Type == ContextTypeEnum.Server)
                Context.Dictionary.Reset<loPaymentTerms>();

            return dor;
        }        
        
        private void Insert(SqlDatabaseScope scope,
                            dorPaymentTerms dor)
        {
            // The unique-code test runs only when the record's parameter flag is set.
            // borPaymentTerms passes that parameter number to RegisterChange when Code is
            // assigned.
            if (dor.GetParam(dorPaymentTerms.CheckUniqueCode_ParamNo))
                Helper.TestUniqueCode(scope, 
                                      "AR_PaymentTerms", 
                                      "Code", 
                                      rhSysLookup.Field.Code, 
                                      dor.Code, 
                                      dor.ID,
                                      null);

            DataAccess<doPaymentTerms>().Update(scope, dor);
        }
    
        private void Delete(SqlDatabaseScope scope, 
                            dorPaymentTerms dor)
        {
            // Checks AR_Account rows through their PayTermsID column against this record's ID. A
            // false result goes to ErrorTableRelation before the delete.
            bool FK_constraint = Helper.CheckTableRelation(scope, 
                                                           "AR_Account", 
                                                           null, dor.ID,
                                                           "PayTermsID");
            if (!FK_constraint)
                Helper.ErrorTableRelation(rhPaymentTerms.TableName, dor.Code, rhAccount.TableName);

            DataAccess<doPaymentTerms>().Delete(scope, dor);
        }
        
        public object Get(string key, string param)
        {
            int ID = 0;
            string code;
            // EvaluateKey splits the key. No value means code holds an encoded ID. 0 asks for an
            // exact Code match and a positive value asks for a loose one. A negative value leaves
            // ID at 0.
            int? evalue = ParamEncoder.EvaluateKey(key, out code);
            if (!evalue.HasValue)
                ID = ParamEncoder.DecodeKey(code);
            else if (evalue.Value == 0) ID = Helper.FindRecordKeyExact(DefaultScope, "AR_PaymentTerms", "ID", code, "Code");
            else if (evalue.Value >  0) ID = Helper.FindRecordKeyLoose(DefaultScope, "AR_PaymentTerms", "ID", code, "Code");
            // Unknown keys and searches that return 0 both end here, so the caller gets null.
            if (ID == 0)
                return null;

            dorPaymentTerms rec = DataAccess<doPaymentTerms>().Get(DefaultScope, ID);
            return rec;
        }
    }
}
