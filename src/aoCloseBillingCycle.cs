namespace MELDADEX.RMS.AR.BO
{
using System;
using System.Collections.Generic;

using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

public class aoCloseBillingCycle : aoBase, IActionPostAsync
   {
   public aoCloseBillingCycle(ISessionContext ctx) : base(ctx)
      {
      }


   /// <summary>
   /// Close Billing Cycles
   /// </summary>
   public object PostAsync(object rec, object query, string param, IActionWorker worker)
      {
      if(rec==null) throw new ArgumentNullException("record");
      if(query==null) throw new ArgumentNullException("query");

      Tuple<int,int> retval=null;

      // Nothing is committed when a cancel is pending, so a cancelled run leaves no statements,
      // charges or period closes behind.
      using(SqlDatabaseScope DB=BeginTran(true))
         {
         // The result is null when cancelled, otherwise (accounts found, statements written).
         retval=L_CLOSE(DB,(datCloseBillingCycle)rec,(rrTableQuery)query,worker);

         // commit if no cancel requsered
         if(false==worker.CancellationPending) DB.Commit();
         }

      return retval;
      }

   Tuple<int,int> L_CLOSE(SqlDatabaseScope DB, datCloseBillingCycle rec, rrTableQuery q, IActionWorker worker)
      {
      //
      // Setup
      //
      doAccountLedger LED=DataAccess<doAccountLedger>();

      int nPercent = 0;
      int nPercentLast = 0;
      int nStatements = 0;

      var CLSDAC = DataAccess<doAccount>();
      var CLSBO  = new boAccountLedger(Context);

      //
      // Get list of documents
      //
      int nAudit = AuditManager.Create(DB, Context, 0, 0);

      // Selects accounts whose last closing date is empty or on or before the new closing date, so
      // running twice for one date finds the same accounts again.
      string criteria="A.BillingAccount = 0 AND A.Status < 4 AND (A.ClosingDate IS NULL OR A.ClosingDate <= @b0)";
      SqlParamValue[] PS = new SqlParamValue[] { new SqlParamValue("@b0",rec.ClosingDate) };

      List<int> IDlist = doAccountList.GetIndexes(DB, q, criteria, PS);

      //
      // iterate docs
      for(int i=0; i<IDlist.Count; i++)
         {
         //
         // Check for cancel
         //
         if(worker.CancellationPending) return null;

         //
         // Update status
         //
         nPercent = (i*100/IDlist.Count);
         // Progress is only reported when the whole percent changes: with 250 accounts, i=3 gives
         // 1 and i=5 gives 2.
         if(nPercent!=nPercentLast)
            {
            nPercentLast = nPercent;
            worker.ReportProgress(nPercent);
            }

         //
         // Get Account
         //
         dorAccount ACC = CLSDAC.Get(DB, IDlist[i]);

         // A missing account gets neither a statement nor a period close.
         if(ACC==null) continue;

         //
         // Fin charges only for accounts without a zero or negative balance
         //
         bool isFinCharge = !(ACC.Balance<=0);

         // The number only advances when a statement is written; otherwise ClosePeriod receives
         // the previous number.
         int nNumber = ACC.LastStatement;

         //
         // Generate statements
         //
         DateTime prevDate = ACC.ClosingDate.HasValue ? ACC.ClosingDate.Value.AddHours(12) : DateTime.MinValue;

         //
         // Determine is Document and Balance
         //
         bool isDocs = LED.LED.TestNetChange(DB, ACC.ID, prevDate, rec.ClosingDate);

         // Net change with no start date is the balance as of the closing date; it becomes the
         // statement's closing balance.
         decimal nAmt = CLSDAC.CalcNetChange(DB, ACC.ID, null, rec.ClosingDate).Value;

         // A statement is written if the period had entries or the balance is nonzero.
         if(isDocs || nAmt!=0)
            {
            //
            // To save statement
            //
            nNumber=nNumber+1;
            nStatements=nStatements+1;

            var STM=new dorAccountStatement();

            STM.AccountID      = ACC.ID;
            STM.Number         = nNumber;
            STM.ClosingDate    = rec.ClosingDate;
            STM.ClosingBalance = nAmt;
            STM.PreviousDate   = ACC.ClosingDate;
            STM.UserID         = ((BusinessContext)Context).Access.UserID;
            STM.LastUpdated    = DateTime.Now;
            STM.AuditEntryID   = nAudit;

            //
            // Post fin charges
            //
            if(isFinCharge)
               {
               STM.FinChargeID = L_MK_FINCHARGE(DB,CLSBO,ACC,rec,nAudit);
               // The charge is posted on the closing date, so the closing balance takes it in.
               STM.ClosingBalance = nAmt = CLSDAC.CalcNetChange(DB, ACC.ID, null, rec.ClosingDate).Value;
               }

            //
            // Save
            //
            DataAccess<doAccountStatement>().Insert(DB, STM);

            //
            // Link
            //
            if(STM.FinChargeID!=0)
               {
               // STM.ID is only used after the insert, so the link must follow it.
               LED.LinkDocument(DB, STM.FinChargeID, STM.ID);
               }
            }

         //
         // Close Period -- NOTE this area uses CLSDAC not CLSBO -- so it does not update Account Amount
         //
         CLSDAC.ClosePeriod(DB,ACC.ID,rec.ClosingDate,nAmt,nNumber);
         } // end for i

      //
      // Advance
      //
      worker.ReportProgress(100);

      //
      // Return
      //
      return new Tuple<int,int>(IDlist.Count, nStatements);
      }

   int L_MK_FINCHARGE(SqlDatabaseScope DB, boAccountLedger BO, dorAccount ACC, datCloseBillingCycle rec, int nAudit)
      {
      // Verify Fin Charges are needed
      if(ACC.FinChargeID == 0) return 0;

      // Get the finance charge settings of the account
      var FC  = BO.CH.Dictionary.FinanceCharges[ACC.FinChargeID];

      if(FC==null || FC.AnnualInterestRate<=0) return 0;

      // Get all outstanding overdue documents
      var DOCS = DataAccess<doAccountLedger>().GetOverdue(DB, ACC.ID, rec.ClosingDate);

      if(DOCS==null || DOCS.Count<=0) return 0;

      // Daily rate, e.g. 18 gives 18/100/365 ≈ 0.000493.
      decimal denRate = (decimal)(FC.AnnualInterestRate/100/365);  // Daily rate

      //
      // Compute fin charge amounts
      //

      // First find amount due
      decimal denDue=0;
      decimal denFinChargeAmt = 0;  // Final fin charge amount

      // Sums the credits (non-positive entries not on hold); the loop below uses this sum to
      // offset the overdue debits.
      foreach(var LED in DOCS)
         if(LED.Positive==false && LED.HoldReasonID==0) denDue += LED.BalanceACY;

      foreach(var DOC in DOCS)
         {
         // ignore credit memos, credits and manual posts (correction and manual)
         if(DOC.Positive==false || DOC.HoldReasonID!=0) continue;

         // Finance charge entries only accrue interest when the settings allow it.
         bool canApply = FC.ApplyToFinCharge || DOC.LedgerType!= AccountLedgerType.FinanceCharge;

         decimal den    = DOC.BalanceACY;

         //
         // Deduct credit memos, credits and manual posts (correction and manual)
         //
         if(denDue<0 && den>0)
            {
            if(Math.Abs(denDue)>Math.Abs(den))
               {
               denDue += den;
               den     = 0;
               }
            else
               {
               den    += denDue;
               denDue  = 0;
               }
            }

         if(den != 0 && canApply)      // allow calc of positive or negative amount
            {
            // Get Days Overdue
            int nDays = ACC.ClosingDate.HasValue && ACC.ClosingDate.Value > DOC.DueDate
                        ? rec.ClosingDate.Subtract(ACC.ClosingDate.Value).Days
                        : rec.ClosingDate.Subtract(DOC.DueDate).Days + 1;
            // Days already covered by the last closing are not charged again; otherwise the due
            // date is counted inclusively, e.g. due on the 1st and closed on the 31st gives 31
            // days.
            if(nDays>0) denFinChargeAmt += den * denRate * nDays;
            }
         }

      // A zero or negative total posts nothing and returns 0, so no link is made.
      if(denFinChargeAmt>0)
         {
         if(denFinChargeAmt<FC.MinimumCharge) denFinChargeAmt = FC.MinimumCharge;

         // The minimum is applied before rounding.
         denFinChargeAmt = BO.RoundAmount(denFinChargeAmt);

         //
         // Get New Blank Entry
         //
         var FCRec = BO.CreateEdit();

         FCRec.AuditEntryID    = nAudit;
         FCRec.CustomerID      = ACC.ID;
         FCRec.AccountID       = ACC.ID;
         FCRec.PostingDate     = rec.ClosingDate;
         FCRec.DueDate         = rec.ClosingDate;
         FCRec.LedgerType      = AccountLedgerType.FinanceCharge;
         FCRec.Reference       = rec.Reference;
         FCRec.DocumentType    = AccountDocumentType.SalesJournal;

         FCRec.ProcessBalances(denFinChargeAmt,denFinChargeAmt,denFinChargeAmt);

         FCRec.LogCreatePosted();
         FCRec.Update();

         return FCRec.ID;
         }
      return 0;
      }



     } // eof class
} // eof namespace

//=== eof ======================================================================
