/*
 * Business object for accounts. It checks access rights, loads accounts by ID, by string key or by
 * a linked record, and wraps them in borAccount views or borAccountEdit editors. Every load goes
 * through GetRecord with a key from ParamEncoder and a scope string from ScopeOf. A missing
 * record, or one with a null REC, yields null (or false from Refresh) rather than an exception.
 * Edits are saved and removed through the base class's UpdateCore and DeleteCore.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.Resources;

using MELDADEX.AR.DB;
using MELDADEX.AR.AddIn;

using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.AR.BO
{
  public class boAccount : boBaseRecord<borAccountEdit, dorAccount, aoAccount>
  {
    public readonly ContextHelper CH;

    public boAccount(IBusinessContext ctx) : base(ctx)
    {
      CH = new ContextHelper(base.Context);
    }

    /// <summary>
    /// Viewing is always allowed. Add, change and delete each check their own access code, and any
    /// other token is refused.
    /// </summary>
    public override bool AccessOK(AccessTokenType access)
    {
      switch (access)
      {
        case AccessTokenType.Add: return CH.AccessOK("10.02");
        case AccessTokenType.Change: return CH.AccessOK("10.03");
        case AccessTokenType.Delete: return CH.AccessOK("10.04");
        case AccessTokenType.View: return true;
        default: return false;
      }
    }


    #region Account: Custom methods

    public borAccount Get(int ID, borAccountViewMode mode) 
    { 
      return CreateView((doaAccount)GetRecord(ParamEncoder.EncodeKey(ID), ScopeOf(mode)), mode); 
    }

    public borAccount Get(string key, bool exact, borAccountViewMode mode) 
    { 
      return CreateView((doaAccount)GetRecord(ParamEncoder.EncodeKey(key, exact), ScopeOf(mode)), mode); 
    }

    /// <summary>
    /// The link type is negated into the key's second part, so a type whose value is 3 gives the
    /// key (ID, -3). None returns null without any lookup.
    /// </summary>
    public borAccount GetFor(AccountLinkType type, object ID, borAccountViewMode mode)
    {
      return (type == AccountLinkType.None) ? (null) : 
        CreateView((doaAccount)GetRecord(ParamEncoder.EncodeKey((dynamic)ID, -(int)type), ScopeOf(mode)), mode);
    }

    /// <summary>
    /// Returns an error text instead of throwing when nothing matches. Otherwise a sub-account
    /// (BillingAccount above 0) is swapped for its parent, then serialized and Base64 encoded.
    /// </summary>
    public string GetFor(object ID) 
    {
      doaAccount doa = (doaAccount)GetRecord(ParamEncoder.EncodeKey((dynamic)ID, -1), ScopeOf(borAccountViewMode.Full));
      string result;

      if (doa==null)  
      {
        result = "error: account record does not exists";
      }
      else
      {
        if(doa.REC.BillingAccount>0)   //if the account is a Sub Account, retrieve the Parent Account
          doa = (doaAccount)GetRecord(ParamEncoder.EncodeKey(doa.REC.BillingAccount), ScopeOf(borAccountViewMode.Full));
        result = Convert.ToBase64String(ObjectEncoder.Serialize(doa));
      }
      return result;
    }

    #endregion

    #region boAccount: Factory and Custom methods

    public borAccount Get(doaAccount doa)
    {
      return new borAccount(this, doa, borAccountViewMode.Full);
    }

    internal borAccount CreateView(doaAccount doa, borAccountViewMode mode)
    {
      return (doa==null || doa.REC==null) ? (null) : new borAccount(this, doa, mode);
    }

    public borAccountEdit Init()
    {
      return new borAccountEdit(this);
    }

    /// <summary>
    /// Loads through Edit and turns the result into a copy; returns null when the ID has no record.
    /// </summary>
    public borAccountEdit Copy(int ID, borAccountEditMode mode)
    {
      borAccountEdit edit = Edit(ID, mode);

      if (edit != null) edit.CopyCreate();

      return edit;
    }

    public borAccountEdit Edit(int ID, borAccountEditMode mode)
    {
      doaAccount doa = (doaAccount)GetRecord(ParamEncoder.EncodeKey(ID), ScopeOf(mode));

      return (doa == null || doa.REC == null) ? (null) : new borAccountEdit(this, doa, mode);
    }

    internal bool Refresh(borAccount account)
    {
      doaAccount doa = (doaAccount)GetRecord(ParamEncoder.EncodeKey(account.ID), ScopeOf(account.Mode));

      if (doa == null || doa.REC == null) return false;

      account.Load(doa); return true;
    }

    /// <summary>
    /// Refuses to reload when ValidateResync fails, so the edit keeps its current values.
    /// </summary>
    internal bool Refresh(borAccountEdit edit)
    {
      if (!ValidateResync(edit)) return false;

      doaAccount doa = (doaAccount)GetRecord(ParamEncoder.EncodeKey(edit.ID), ScopeOf(edit.Mode));

      if (doa == null || doa.REC == null) return false;

      edit.Load(doa);

      return true;
    }

    internal void Update(borAccountEdit edit)
    {
      UpdateCore(edit);
    }

    internal void Remove(borAccountEdit edit)
    {
      DeleteCore(edit);
    }

    internal doaAccount Extract(borAccountEdit edit)
    {
      return (doaAccount)ExtractCore(edit, true, null);
    }

 
    /// <summary>
    /// A Full view gives "VF" and any other mode gives "V". The edit scopes below use "E" and "EF"
    /// the same way.
    /// </summary>
    private string ScopeOf(borAccountViewMode mode)
    {
      string scope = "V"; if (mode == borAccountViewMode.Full) scope += "F"; return scope;
    }

    private string ScopeOf(borAccountEditMode mode)
    {
      string scope = "E"; if (mode == borAccountEditMode.Full) scope += "F"; return scope;
    }

    #endregion

  }
}
