/*
 * Reads and writes account link records through doAccountLink. Select turns the query's base
 * filter into a key and lists links with the optical integration setting. Post inserts or deletes
 * one link inside a transaction scope, then marks the record unchanged.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;
using MELDADEX.AR.AddIn;

using Microsoft.CSharp;

namespace MELDADEX.RMS.AR.BO 
{
  public partial class aoAccountLink: aoBase, IActionSelect, IActionPost
  {
    public aoAccountLink(ISessionContext ctx): base(ctx) { }
   
    public object Select(object query, object rec, string key, string param)
    {
      // The query must be an rrTableQuery; its BaseFilter holds the encoded key.
      var pk = ParamEncoder.DecodeKey(((rrTableQuery)query).BaseFilter);

      SettingsRmsAr settings = new SettingsRmsAr(base.Context);
      bool optical = settings.Integration.Optical;  

      return base.DataAccess<doAccountLink>().GetList(base.DefaultScope,  pk, optical);
    }

    public object Post(object rec, string key, string param)
    {
      
      if (rec == null) throw new ArgumentNullException("record");
    
      dorAccountLink accountlink = (dorAccountLink)rec;

      
      /* Force AccountLink record Post to use datascope. */
      using (SqlDatabaseScope db = BeginTran())
      {
        // An empty or null key means a new link, and the ID returned by Insert is stored on the
        // record. Any other key deletes by LinkID and Type.
        if(String.IsNullOrEmpty(key))
        {
          accountlink.ID = base.DataAccess<doAccountLink>().Insert(db, accountlink.LinkID, accountlink.Type, accountlink.AccountID);
        }
        else
        {
          base.DataAccess<doAccountLink>().Delete(db, accountlink.LinkID, accountlink.Type);
        }
        db.Commit();
      }
      // This is reached only after Commit returns, so a failing write skips it.
      accountlink.AcceptChanges();

      return accountlink;
      

    }

  }
}
