/*
 * Declares a read-only contract for a contact linked to an account, extending the contact and
 * record contracts with getters only, so implementers expose link data without setters.
 */
using System;
using MELDADEX.AR.BO;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO
{
    public interface IAccountLinkContact : IContact, IRecord
    {
        string DisplayName
        {
            get;
        }

        string Account
        {
            get;
        }

        AccountType Type
        {
            get;
        }

        AccountLinkType LinkType
        {
            get;
        }

        int StoreID
        {
            get;
        }

        Guid SyncGuid
        {
            get;
        }
    }
}
