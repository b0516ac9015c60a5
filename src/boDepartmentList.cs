/*
 * Lists departments for browsing and maps each row to a borDepartmentList entry. Each entry can
 * delete or resync itself through its parent list, and the list's access checks gate those
 * operations.
 */
using System;

using MELDADEX.APP.DB;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
  public class boDepartmentList : boListView<borDepartmentList, dorDepartmentBase, aoDepartment>
  {
    public readonly ContextHelper CH;

    public boDepartmentList(IBusinessContext ctx) : base(ctx) { CH = new ContextHelper(Context); }

    /// <summary>
    /// View, Edit and Del each require a permission code; New and any other token are refused.
    /// </summary>
    public override bool AccessOK(AccessTokenType access)
    {
      switch (access)
      {
        case AccessTokenType.View:
          return CH.AccessOK("10.80.01");
        case AccessTokenType.Edit:
          return CH.AccessOK("10.80.03");
        case AccessTokenType.Del:
          return CH.AccessOK("10.80.04");

        default:
          return false;
      }
    }

    /// <summary>
    /// The column layout for the list comes from tsDepartment, built against the current context.
    /// </summary>
    protected override rrTable GetTable()
    {
      return tsDepartment.Build(Context);
    }

    /// <summary>
    /// Called for each row read, binding the row to this list so Delete and Resync route back here.
    /// </summary>
    protected override borDepartmentList CreateRec(dorDepartmentBase dor)
    {
      return new borDepartmentList(this, dor);
    }
  }

  #region borDepartmentView
  public class borDepartmentView : borBaseRO<dorDepartmentBase>
  {
    #region Construction
    internal borDepartmentView(dorDepartmentBase rec)
    {
      RecordInit(rec);
    }
    #endregion

    #region Properties

    public int HQID { get { return REC.HQID; } }
    public override int ID { get { return REC.ID; } }
    public string Name { get { return REC.Name; } }
    public string Code { get { return REC.Code; } }


    #endregion
  }
  #endregion

  #region borDepartmentList

  /// <summary>
  /// Adds per-row Delete and Resync on top of the read-only view, both delegating to the parent
  /// list.
  /// </summary>
  public class borDepartmentList : borDepartmentView, IRecordDelete, IRecordResync
  {
    // State Variables
    private boDepartmentList _parent;

    internal borDepartmentList(boDepartmentList parent, dorDepartmentBase rec) : base(rec)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      _parent = parent;
    }

    public void Delete() { _parent.Delete(this); }
    public bool Resync() { return _parent.Resync(this); }
  }
  #endregion
}
