/*
 * Serves optical order data through an action object and shows the patient insurance rows of one
 * order in a list. The list ignores the row ID it is given and always queries with its OrdreID, so
 * that property must be set before loading.
 */
using System;
using System.Linq;

using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.AR.BO
{
  public class aoOpticalOrder : aoBase, IActionGet, IActionSelect
  {
    public aoOpticalOrder(ISessionContext ctx) : base(ctx) { }

    #region IActionResolve Members

    public object Select(object query, object rec, string key, string param)
    {
        // Only the decoded key is used; query, rec and param are ignored.
        return doOpticalOrder.Select(DefaultScope, ParamEncoder.DecodeKey(key));

    }

    public object Get(string key, string param)
    {
        // Returns whatever GetOrderID yields for the decoded key, without wrapping it.
        return doOpticalOrder.GetOrderID(DefaultScope, ParamEncoder.DecodeKey(key));

    }

    #endregion
  }


  public class boOpticalPatientInsurance : boListView<borOpticalPatientInsurance, dorOpticalPatientInsurance, aoOpticalOrder>
  {
      public readonly ContextHelper CH;
      /// <summary>
      /// Supplies the key for every list query made by SelectRec.
      /// </summary>
      public int OrdreID { get; set; }

      public boOpticalPatientInsurance(IBusinessContext ctx) : base(ctx)
      { 
          CH = new ContextHelper(Context);
          // sort order for view in RMS
          View.ApplySortOrder(new rrQueryOrderEntry("Patient"), new rrQueryOrderEntry("Insurer")); 
      }

      protected override rrTable GetTable()
      {
        // The list uses a blank schema rather than a department-style table definition.
        return TableSchema.Blank(null);
      }

      protected override borOpticalPatientInsurance CreateRec(dorOpticalPatientInsurance dor)
      {
          return new borOpticalPatientInsurance(dor);
      }


      /// <summary>
      /// The ID argument is ignored and OrdreID is passed instead, so every call returns the rows
      /// of the same order.
      /// </summary>
      protected override dolRecord<dorOpticalPatientInsurance> SelectRec(int ID, string param)
      {
          return base.GetList(null, null, OrdreID, param);
      }

  }


  #region borOpticalPatientInsurance

  public class borOpticalPatientInsurance : borBaseRO<dorOpticalPatientInsurance>
  {
    internal borOpticalPatientInsurance(dorOpticalPatientInsurance rec)
    {
      RecordInit(rec);
    }

    public override int ID { get { return REC.ID; } }
    public int PatientID { get { return REC.PatientID; } }
    /// <summary>
    /// The patient name is the first text entry of DetailName.
    /// </summary>
    public string Patient { get { return REC.DetailName.GetText(0); } }
    public DateTime? BirthDate { get { return REC.BirthDate; } }
    public string PolicyNumber { get { return REC.PolicyNumber; } }
    public int InsurerID { get { return REC.InsurerID; } }
    public string Insurer { get { return REC.Insurer; } }
    public string PlanName { get { return REC.PlanName; } }
  }

  #endregion
}
