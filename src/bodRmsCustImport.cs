/*
 * Holds the options for one customer import run. The worksheet's Init creates it, and Prepare
 * copies it onto every row it loads. The constructor takes the RMS-number switch from the account
 * settings, sets the posting date to today, and preselects the default account group only when the
 * configured ID resolves to a valid group. Each setter raises a change notification, and Validate
 * enforces the one cross-field rule before balances are imported.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.RMS.BO;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core;

namespace MELDADEX.RMS.AR.BO
{
	public class bodRmsCustImport : bodBase
	{
		private boRmsCustImport _parent;
        private lorAccountGroup _group;
        private bool _useRmsNumber;
        private bool _importBalance;

        private DateTime? _postingDate;
        private string _reference;
        private string _description;

        internal bodRmsCustImport(boRmsCustImport parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            
            _parent = parent;
            _useRmsNumber = parent.CH.Settings.Account.UseRmsNumber;
            _postingDate = DateTime.Today;

            // A zero setting means no default group; an unknown or invalid group is ignored
            // without error, leaving the group empty.
            int accountGroupID = parent.CH.Settings.Account.AccountGroup;
            if (accountGroupID != 0)
            {
                lorAccountGroup group = parent.CH.Dictionary.AccountGroups[accountGroupID];
                if (group != null && group.IsValid) _group = group;
            }
        }

        public boRmsCustImport Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Zero clears the group. Any other ID must resolve to a valid group; otherwise a
        /// ValidationException is thrown and the current group is kept.
        /// </summary>
        public int GroupID
        {
            get
            {
                return (this.AccountGroup == null ? 0 : this.AccountGroup.ID);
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
        /// <summary>
        /// Same rules as GroupID but keyed by code; null or empty clears the group.
        /// </summary>
        public string GroupCode
        {
            get
            {
                return (this.AccountGroup == null ? string.Empty : this.AccountGroup.Code);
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
        /// <summary>
        /// Returns null, not an empty string, when no group is set, unlike GroupCode.
        /// </summary>
        public string GroupName
        {
            get
            {
                return (this.AccountGroup == null ? null : this.AccountGroup.Name);
            }
        }

        public lorAccountGroup AccountGroup
        {
            get
            {
                return _group;
            }
        }

        /// <summary>
        /// GroupID and GroupCode both go through this method, so either one raises the change under
        /// the name GroupID.
        /// </summary>
        private void SetGroup(lorAccountGroup group)
        {
            this._group = group;
            this.RegisterChange("GroupID");
        }

        public bool UseRmsNumber
        {
            get
            {
                return _useRmsNumber;
            }
            set
            {
                _useRmsNumber = value;
                this.RegisterChange("UseRmsNumber");
            }
        }

        /// <summary>
        /// Defaults to false, so a fresh parameter set runs the account import unless it is
        /// switched on.
        /// </summary>
        public bool ImportBalance
        {
            get
            {
                return _importBalance;
            }
            set
            {
                _importBalance = value;
				this.RegisterChange("ImportBalance");
            }
        }

        public DateTime? PostingDate
        {
			get
            {
                return _postingDate;
			}
			set
            {
				_postingDate = value;
				this.RegisterChange("PostingDate");
			}
		}

        public string Reference
        {
			get
            {
				return _reference;
			}
			set
            {
				_reference = value;
				this.RegisterChange("Reference");
			}
		}

        public string Description
        {
			get
            {
				return _description;
			}
			set
            {
				_description = value;
				this.RegisterChange("Description");
			}
		}
        
        #region IValidatable members

        /// <summary>
        /// A posting date is required only for a balance import; in account mode it may be cleared.
        /// </summary>
        public void Validate()
        {
            if (this._importBalance && !this._postingDate.HasValue) throw new ValidationException(ResAppText.ValueRequired(MELDADEX.AR.Common.rhRmsCustImport.Field.PostingDate));
        }

        #endregion
    }
}
