/*
 * Provides the department business object and its two record wrappers. boDepartment fetches rows
 * through its aoDepartment action via GetRecord, passing an encoded key and a param string derived
 * from the view or edit mode. It wraps results in a read-only borDepartment or an editable
 * borDepartmentEdit. Both wrappers keep a reference to their parent and call back into it to
 * resync, update or delete, so the parent's context and permission checks apply to every save.
 */
using System;
using System.Collections.Generic;

using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;
using MELDADEX.AR.AddIn;

namespace MELDADEX.RMS.AR.BO
{
  public class boDepartment : boBaseRecord<borDepartmentEdit, dorDepartment, aoDepartment>
  {
    /// <summary>
    /// Used for permission checks here and for the lookup dictionaries read by borDepartmentEdit.
    /// </summary>
    public readonly ContextHelper CH;

    public boDepartment(IBusinessContext ctx) : base(ctx) { CH = new ContextHelper(Context); }

    /// <summary>
    /// New, Edit and Del each require their own permission code; View is always allowed and any
    /// other token is refused.
    /// </summary>
    public override bool AccessOK(AccessTokenType access)
    {
      switch (access)
      {
        case AccessTokenType.New:
          return CH.AccessOK("10.02");
        case AccessTokenType.Edit:
          return CH.AccessOK("10.03");
        case AccessTokenType.Del:
          return CH.AccessOK("10.04");
        case AccessTokenType.View:
          return true;

        default:
          return false;
      }
    }

    #region Get
    public borDepartment Get(int ID, borDepartmentViewMode mode)
    {
      // Returns null when no record is found, because _MapOutput tests both the container and its
      // record.
      return _MapOutput((doaDepartment)GetRecord(ParamEncoder.EncodeKey(ID), _MapInput(mode)), mode);
    }

    public borDepartment Get(string key, bool exact, borDepartmentViewMode mode)
    {
      return _MapOutput((doaDepartment)GetRecord(ParamEncoder.EncodeKey(key,exact), _MapInput(mode)), mode);
    }

    #endregion

    #region GetFor

    public borDepartment GetFor(AccountLinkType type, int ID, borDepartmentViewMode mode)
    {
      // A Department link type returns null with no lookup. Other types are passed negated as the
      // second key argument, so type 2 is encoded with -2.
      if (type == AccountLinkType.Department)
        return null;

      return _MapOutput((doaDepartment)GetRecord(ParamEncoder.EncodeKey(ID, -(int)type), _MapInput(mode)), mode);
    }
    #endregion

    #region Edit

    /// <summary>
    /// Starts a blank record in Full edit mode with RecState New.
    /// </summary>
    public borDepartmentEdit Init()
    {
      return new borDepartmentEdit(this);
    }

    /// <summary>
    /// Loads an existing department, then _Clean resets it to New with ID 0 so it is handled as a
    /// fresh record rather than the original.
    /// </summary>
    public borDepartmentEdit Copy(int ID, borDepartmentEditMode mode)
    {
      borDepartmentEdit rec = Edit(ID, mode);

      if (rec != null)
        rec._Clean();

      return rec;
    }

    public borDepartmentEdit Edit(int ID, borDepartmentEditMode mode)
    {
      doaDepartment doa = (doaDepartment)GetRecord(ParamEncoder.EncodeKey(ID), _MapInput(mode));

      if ((doa == null) || (doa.REC == null))
        return null;

      return new borDepartmentEdit(this, doa, mode);
    }

    #endregion

    #region Support

    internal borDepartment _MapOutput(doaDepartment doa, borDepartmentViewMode mode)
    {
      if ((doa == null) || (doa.REC == null))
        return null;

      return new borDepartment(this, doa, mode);
    }

    /// <summary>
    /// Reloads using the record's own view mode and rebuilds it in place; returns false if the row
    /// no longer exists.
    /// </summary>
    internal bool _Resync(borDepartment rec)
    {
      doaDepartment doa = (doaDepartment)GetRecord(ParamEncoder.EncodeKey(rec.ID), _MapInput(rec._MODE));

      if ((doa == null) || (doa.REC == null))
        return false;

      rec._Build(doa);
      return true;
    }

    internal bool _Resync(borDepartmentEdit rec)
    {
      // The base ValidateResync check must pass before any reload; if it fails, the edit object is
      // left untouched.
      if (!ValidateResync(rec))
        return false;

      doaDepartment doa = (doaDepartment)GetRecord(ParamEncoder.EncodeKey(rec.ID), _MapInput(rec.Mode));

      if ((doa == null) || (doa.REC == null))
        return false;

      rec._Build(doa);
      return true;
    }

    internal void _Update(borDepartmentEdit rec)
    {
      UpdateCore(rec);
    }

    internal void _Delete(borDepartmentEdit rec)
    {
      DeleteCore(rec);
    }

    internal doaDepartment _Extract(borDepartmentEdit rec)
    {
      return (doaDepartment)ExtractCore(rec, true, null);
    }

    /// <summary>
    /// Produces "V" for the normal view and "VF" for Full; the edit overload below produces "E" or
    /// "EF" the same way.
    /// </summary>
    private string _MapInput(borDepartmentViewMode mode)
    {
      string param = "V";
      if (mode == borDepartmentViewMode.Full)
        param += "F";
      return param;
    }

    private string _MapInput(borDepartmentEditMode mode)
    {
      string param = "E";
      if (mode == borDepartmentEditMode.Full)
        param += "F";
      return param;
    }

    #endregion
  }

  /// <summary>
  /// Read-only department wrapper; its mode is kept so Resync reloads with the same param string.
  /// </summary>
  public class borDepartment : borBaseRO<dorDepartment>
  {
    // State Variables
    private borDepartmentViewMode _mode;
    private boDepartment _parent;

    // Construction
    internal borDepartment(boDepartment parent, doaDepartment doa, borDepartmentViewMode mode)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      if ((doa == null) || (doa.REC == null))
        throw new ArgumentNullException("record");

      _parent = parent;
      _mode = mode;

      _Build(doa);
    }

    internal void _Build(doaDepartment doa)
    {
      RecordInit(doa.REC);
    }

    // Properties
    internal borDepartmentViewMode _MODE { get { return _mode; } }

    public int HQID { get { return REC.HQID; } }
    public override int ID { get { return REC.ID; } }
    public string Name { get { return REC.Name; } }
    public string Code { get { return REC.Code; } }


    // Actions

    public bool Resync() { return _parent._Resync(this); }

    /* Extensions */
    public IDepartmentRecord GetRecord() { return REC.GetRecord(); }
    public static borDepartment Get(IBusinessContext ctx, int ID, borDepartmentViewMode mode)
    {
      return ((boDepartment)ObjectFactory.GetObject(typeof(boDepartment), ctx)).Get(ID, mode);
    }
    public static borDepartment Get(IBusinessContext ctx, string key, bool exact, borDepartmentViewMode mode)
    {
      return ((boDepartment)ObjectFactory.GetObject(typeof(boDepartment), ctx)).Get(key, exact, mode);
    }
  }

  public class borDepartmentEdit : borBase<dorDepartment>, IRecordDelete
  {
    #region Fields
    private borDepartmentEditMode _mode;
    private boDepartment _parent;

    // LookupCodes
    private lomAccountGroup _lomAccountGroup;
    private lomAccountManager _lomAccountManager;
    private lomPaymentTerms _lomPaymentTerms;
    private lomFinanceCharge _lomFinanceCharge;
    private lomStatementType _lomStatementType;

    /// <summary>
    /// Lookups are created before RecordInit so they are in place for the new record.
    /// </summary>
    internal borDepartmentEdit(boDepartment parent)
    {
      if(parent == null)
        throw new ArgumentNullException("parent");

      _parent = parent;
      _mode = borDepartmentEditMode.Full;

      _LoadLookup();

      dorDepartment rec = new dorDepartment();
      rec.RecState = DataRecState.New;
      RecordInit(rec);

    }

    internal borDepartmentEdit(boDepartment parent, doaDepartment doa, borDepartmentEditMode mode)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      if ((doa == null) || (doa.REC == null))
        throw new ArgumentNullException("record");

      _parent = parent;
      _mode = mode;

      _LoadLookup();

      _Build(doa);

       
    }

    /// <summary>
    /// Each lookup receives a delegate instead of a collection, so the list is read from the
    /// parent's CH.Dictionary whenever the delegate is invoked.
    /// </summary>
    void _LoadLookup()
    {

      _lomAccountGroup = new lomAccountGroup(() => { return _parent.CH.Dictionary.AccountGroups; });
      _lomAccountManager = new lomAccountManager(() => { return _parent.CH.Dictionary.AccountManagers; });
      _lomPaymentTerms = new lomPaymentTerms(() => { return _parent.CH.Dictionary.PaymentTerms; });
      _lomFinanceCharge = new lomFinanceCharge(() => { return _parent.CH.Dictionary.FinanceCharges; });
      _lomStatementType = new lomStatementType(() => { return _parent.CH.Dictionary.StatementTypes; });


    }

    internal void _Build(doaDepartment doa)
    {
      RecordInit(doa.REC);
    }

    /// <summary>
    /// Rebuilds the record from the data returned by the action layer after a save.
    /// </summary>
    protected override void ObjectSynch(object dat, string key)
    {
        doaDepartment doa = dat.ObjectToClass<doaDepartment>();
      RecordInit(doa.REC);
    }

    /// <summary>
    /// Packs the current record state into a new doaDepartment for sending to the action layer.
    /// </summary>
    protected override object ObjectExtract(string key)
    {
      doaDepartment doa = new doaDepartment(RecordPack()); 
      return doa;
    }

    internal void _Clean()
    {
      REC.ResetChanges(DataRecState.New);
      REC.ID = 0;
    }

    #endregion

    #region Properties

    public borDepartmentEditMode Mode { get { return _mode; } }
    internal boDepartment _PARENT { get { return _parent; } }

    /// <summary>
    /// Every mode currently falls through to the base change check.
    /// </summary>
    public override bool HasChanges()
    {
      switch (_mode)
      {
        default:
          return base.HasChanges();
      }
    }

    protected override void RecordBuild()
    {

    }

    #endregion

    #region Fields [dorDepartment]
    public int HQID { get { return REC.HQID; } }

    public override int ID { get { return REC.ID; } }

    public string Name
    {
      get { return REC.Name; }
      // Name changes are registered with the TestUniqueName option, while Code changes register
      // with option 0.
      set { REC.Name = value; RegisterChange((int)boOptions.TestUniqueName, "Name"); }
    }

    public string Code
    {
      get { return REC.Code; }
      set { REC.Code = value; RegisterChange(0, "Code"); }
    }
    #endregion

    protected override bool EnableFieldChange { get { return true; } }

    #region Action

    protected override void RecordBeforeUpdate()
    {
    }

    public void Update() { _parent._Update(this); }

    public void Delete() { _parent._Delete(this); }

    public bool Resync() { return _parent._Resync(this); }

    #region Extensions
    public IDepartmentRecord GetRecord() { return REC.GetRecord(); }

    public void CopyRecord(recDepartmentUpdate rec)
    {
      if(rec == null)
        throw new ArgumentNullException("rec");

      // New records take every field from the input; existing records take only the fields that
      // differ.
      if (REC.RecState == DataRecState.New) // New Record
        _CopyNew(rec);
      else
        _CopyUpdate(rec);

    }

    /// <summary>
    /// Assigning only differing values keeps unchanged fields from being registered as changes.
    /// </summary>
    private void _CopyUpdate(recDepartmentUpdate rec)
    {
      if (Name != rec.Name)
      {
        Name = rec.Name;
      }
      if (Code != rec.Code)
      {
        Code = rec.Code;
      }
    }

    /// <summary>
    /// HQID and Code are written straight to REC, bypassing the setters, while a non-empty Name
    /// goes through its setter; RegisterChange(null) then records the change as a whole.
    /// </summary>
    private void _CopyNew(recDepartmentUpdate rec)
    {
      REC.HQID = rec.HQID;
      if (!String.IsNullOrEmpty(rec.Name))
      {
        Name = rec.Name;
      }
      REC.Code = rec.Code;

      RegisterChange(null);
    }


    public static borDepartmentEdit Edit(IBusinessContext ctx, int ID, borDepartmentEditMode mode)
    {
      return ((boDepartment)ObjectFactory.GetObject(typeof(boDepartment), ctx)).Edit(ID, mode);
    }

    #endregion
    #endregion
  }
}
