/*
 * Wraps one import row for the worksheet and stamps the run's parameters onto the record before
 * initialising it. Read-only properties expose the row's name, company, balance and address
 * straight from the record. The writable members keep the account link and the action consistent:
 * linking an account makes the row Unlink, clearing the link makes it Create, and choosing any
 * action other than Unlink drops an existing link. Account group lookups go through the parent
 * worksheet's dictionary and are cached on the row.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using MELDADEX.APP.BO;
using MELDADEX.RMS.BO;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;

namespace MELDADEX.RMS.AR.BO
{
	public class borRmsCustImport : borBase<dorRmsCustImport>
	{
        /// <summary>
        /// Caches the resolved group. It starts as the parameter group, which matches the GroupID
        /// copied onto the record.
        /// </summary>
        private boRmsCustImport _parent;
        private lorAccountGroup _group;

        internal borRmsCustImport(boRmsCustImport parent, dorRmsCustImport dor, bodRmsCustImport param)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            if (dor == null) throw new ArgumentNullException("record");
            if (param == null) throw new ArgumentNullException("param");

            _parent = parent;
            _group = param.AccountGroup;

            // These values are written before RecordInit, so the initialised record already
            // carries the run's settings.
            dor.GroupID = param.GroupID;
            dor.UseRmsNumber = param.UseRmsNumber;
            dor.ImportBalance = param.ImportBalance;
			dor.PostingDate = param.PostingDate;
			dor.Reference = param.Reference;
			dor.Description = param.Description;

            RecordInit(dor);
        }

        public override int ID
        {
            get
            {
                return REC.ID;
            }
        }

        public int AutoID
        {
            get
            {
                return this.REC.AutoID;
            }
        }

        public string AccountNumber
        {
            get
            {
                return this.REC.AccountNumber;
            }
        }

        public IContactName DetailName
        {
            get
            {
                return this.REC.DetailName;
            }
        }
        public string Title
        {
            get
            {
                return REC.DetailName.Title;
            }
        }
        public string FirstName
        {
            get
            {
                return REC.DetailName.First;
            }
        }
        public string LastName
        {
            get
            {
                return REC.DetailName.Last;
            }
        }
        public string Company
        {
            get
            {
                return this.REC.Company;
            }
        }

        public decimal AccountBalance
        {
            get
            {
                return this.REC.AccountBalance;
            }
        }


        public string Address1
        {
            get
            {
                return this.Address.Address1;
            }
        }

        public string Address2
        {
            get
            {
                return this.Address.Address2;
            }
        }

        public string City
        {
            get
            {
                return this.Address.City;
            }
        }

        public string State
        {
            get
            {
                return this.Address.State;
            }
        }

        public string Zip
        {
            get
            {
                return this.Address.Zip;
            }
        }

        public string Country
        {
            get
            {
                return this.Address.Country;
            }
        }

        public string PhoneNumber
        {
            get
            {
                return this.Address.Phone;
            }
        }
        public string EMail
        {
            get
            {
                return this.Address.EMail;
            }
        }

        public IContactAddress Address
        {
            get
            {
                return this.REC.Address;
            }
        }

        public RmsCustImportAction Action
        {
            get
            {
                return this.REC.Action;
            }
            // For example, setting Create on a row linked to an account clears its account ID and
            // code, while setting Unlink keeps the link as it is.
            set
            {
                if (value != RmsCustImportAction.Unlink && this.REC.AccountID != 0)
				{
					this.REC.AccountID = 0;
                    this.REC.AccountCode = string.Empty;
				}
                this.REC.Action = value;
                this.RegisterChange("Action");
            }
        }

        /// <summary>
        /// Validates like the parameter object, but SetGroup also writes the ID onto the record.
        /// </summary>
        public int GroupID
        {
            get
            {
                return this.REC.GroupID;
            }
            set
            {
				lorAccountGroup group = null;
				if (value != 0)
				{
					group = _parent.CH.Dictionary.AccountGroups[value];
					if (group == null || !group.IsValid) throw new ValidationException(ResAppText.ValueInvalid(MELDADEX.AR.Common.rhAccountGroup.TableName, rhSysRecord.Field.ID, value));
				}
                this.SetGroup(group);
            }
        }
        public string GroupCode
        {
            get
            {
                // Uses the cached or lazily looked-up group only when the record holds a nonzero
                // ID; zero gives an empty string.
                return (this.REC.GroupID == 0 ? string.Empty : this.Group.Code);
            }
            set
            {
                lorAccountGroup group = null;
                if (!string.IsNullOrEmpty(value))
                {
                    group = _parent.CH.Dictionary.AccountGroups[value];
                    if (group == null || !group.IsValid) throw new ValidationException(ResAppText.ValueInvalid(MELDADEX.AR.Common.rhAccountGroup.TableName, rhSysLookup.Field.Code, value));
                }
                this.SetGroup(group);
            }
        }

        public string GroupName
        {
            get
            {
                return (this.REC.GroupID == 0 ? null : this.Group.Name);
            }
        }

        /// <summary>
        /// Looks up the group by the record's ID on first use and keeps the result. SetGroup
        /// replaces the cache, so these setters never leave it out of step with the record.
        /// </summary>
        private lorAccountGroup Group
        {
            get
            {
                if (this._group != null) return _group;

                this._group = _parent.CH.Dictionary.AccountGroups[this.REC.GroupID];
                
                return _group;
            }
        }
        
        private void SetGroup(lorAccountGroup group)
        {
            this._group = group;
            // The record and the cache change together; a null group stores zero.
            this.REC.GroupID = (group == null ? 0 : group.ID);
            this.RegisterChange("GroupID");
        }


        /// <summary>
        /// Zero unlinks the row. A nonzero ID must name an existing account; otherwise a
        /// ValidationException is thrown and the row is left unchanged.
        /// </summary>
        public int AccountID
        {
            get
            {
                return this.REC.AccountID;
            }
            set
            {
                borAccount account = null;
				if (value != 0)
				{
					account = borAccount.Get(_parent.Context, value, borAccountViewMode.Base);
					if (account == null) throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhSysRecord.Field.ID, value));
				}
                this.SetAccount(account);
            }
        }

        public string AccountCode
        {
            get
            {
                return this.REC.AccountCode;
            }
            set
            {
                // An unchanged code returns early, skipping both the lookup and the change
                // notification; the ID setter has no such check.
                if (this.REC.AccountCode == value) return;
				borAccount account = null;
				if (!string.IsNullOrEmpty(value))
				{
					account = borAccount.Get(_parent.Context, value, false, borAccountViewMode.Base);
				    if (account == null) throw new ValidationException(ResAppText.ValueInvalid(rhAccount.TableName, rhAccount.Field.Number, value));
				}
                this.SetAccount(account);
            }
        }

        /// <summary>
        /// Per-row flag that Commit checks in balance mode to decide whether the row is posted.
        /// </summary>
        public bool ImportBalance
        {
            get
            {
                return this.REC.ImportBalance;
            }
            set
            {
                this.REC.ImportBalance = value;
                this.RegisterChange("ImportBalance");
            }
        }


        /// <summary>
        /// Shared by the AccountID and AccountCode setters. It sets Action along with the link but
        /// raises only the AccountID change.
        /// </summary>
        public void SetAccount(borAccountBase account)
        {
			if (account == null)
			{
				this.REC.AccountID = 0;
				this.REC.AccountCode = string.Empty;
                this.REC.Action = RmsCustImportAction.Create;
			}
			else
			{
                // A closed account is rejected with a ValidationException before any field
                // changes, so the row keeps its previous link.
                if (account.Status == AccountStatus.Closed) throw new ValidationException(ResAppText.ValueMustNot(rhAccount.Field.Status, account.Status, rhAccount.TableName, rhAccount.Field.Number, account.Number));
				this.REC.AccountID = account.ID;
				this.REC.AccountCode = account.Number;
                this.REC.Action = RmsCustImportAction.Unlink;
			}
			this.RegisterChange("AccountID");
        }
	}
}
