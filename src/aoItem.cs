/*
 * Loads, saves and deletes item records as an action object. Get turns an encoded key into a
 * record ID by one of four lookup routes and wraps the loaded row in a doaItem. Post runs either
 * an insert/update or a delete inside a single transaction, chosen by whether a key is supplied.
 */
using System;

using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.AR.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
  public class aoItem : aoBase, IActionSelect, IActionGet, IActionPost
  {
    public aoItem(ISessionContext ctx) : base(ctx) { }

    public object Select(object query, object rec, string key, string param)
    {
      return doItemList.Get(DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param);
    }

    public object Get(string key, string param)
    {
      int ID;
      string cde = null;

      // The evaluated key type picks the lookup: null means the key holds a plain encoded ID, 0
      // means an exact ItemLookupCode match, a positive value means a loose match, and a negative
      // value is negated into an AccountLinkType (for example -3 becomes type 3) and resolved
      // through doAccountLink.
      int? EvalType = ParamEncoder.EvaluateKey(key, out cde);
      if (!EvalType.HasValue)
        ID = ParamEncoder.DecodeKey(cde);
      else if (EvalType.Value == 0)
        ID = Helper.FindRecordKeyExact(DefaultScope, "Item", "ID", cde, "ItemLookupCode");
      else if (EvalType.Value > 0)
        ID = Helper.FindRecordKeyLoose(DefaultScope, "Item", "ID", cde, "ItemLookupCode");
      else
        ID = DataAccess<doAccountLink>().GetID(DefaultScope, ParamEncoder.DecodeKey(cde), (-EvalType.Value).ObjectToEnum<AccountLinkType>());

      // An ID of 0 means no match was found, so the method returns null without reading the table.
      if (ID == 0)
        return null;

      dorItem rec = DataAccess<doItem>().Get(DefaultScope, ID);

      if (rec == null)
        return null;

      return new doaItem(rec);
    }

    public object Post(object rec, string key, string param)
    {
      if (rec == null)
        throw new ArgumentNullException("record");

      doaItem doa = null;
      using (SqlDatabaseScope Scope = this.BeginTran())
      {
        // An empty key saves the record and returns it. Any other key deletes the record and
        // returns null. The commit runs only if the chosen step did not throw.
        if (string.IsNullOrEmpty(key))
          doa = _Insert(Scope, (doaItem)rec);
        else
          _Delete(Scope, (dorItemBase)rec);
        Scope.Commit();
      }
      return doa;

    }

  internal doaItem _Insert(SqlDatabaseScope scope, doaItem doa)
  {
    if (doa == null || doa.REC == null)
      throw new ArgumentNullException("record");

    dorItem inc = doa.REC;
    // A new record with a blank ItemLookupCode is rejected with a validation error.
    if ((inc.RecState == DataRecState.New) &&
        String.IsNullOrEmpty(inc.ItemLookupCode))
    {
        if (String.IsNullOrEmpty(inc.ItemLookupCode))
            throw new ValidationException(ResAppText.ValueNotBlank(rhItem.Field.ItemLookupCode));

        inc.SetParam(1);
    }

    // When parameter flag 1 is set, the lookup code is checked for uniqueness (excluding this
    // record's own ID) before the update is written.
    if (inc.GetParam(1))
        Helper.TestUniqueCode(scope, "Item", "ItemLookupCode", rhItem.Field.ItemLookupCode,
                              inc.ItemLookupCode, inc.ID, null);

    DataAccess<doItem>().Update(scope, doa);
    return doa;
  }

  private void _Delete(SqlDatabaseScope scope, dorItemBase rec)
  {
    DataAccess<doItem>().Delete(scope, rec);
  }
  }
}
