/*
 * Keeps account groups in two forms: borAccountGroup is the editable record of a
 * boAccountGroupList, whose setters write into the underlying dorAccountGroup and register each
 * change, while loAccountGroup is a read-only lookup of lorAccountGroup records loaded from
 * aoAccountGroup's select. lomAccountGroup turns an ID or a code into a lookup record through its
 * dictionary resolver and rejects any value that does not resolve to a valid group. The lookup
 * records expose the same group defaults as the editable record.
 */
using System;
using System.ComponentModel;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Editable account-group record tied to its parent list. Update, Delete and Resync are
    /// forwarded to that parent. The group carries the defaults of the accounts it holds.
    /// </summary>
    public class borAccountGroup : borBase<dorAccountGroup>, IRecordDelete, IRecordUpdate, IRecordResync
    {
        /// <summary>
        /// The owning list; RecordList, Update, Delete and Resync all go through it, and it is only
        /// assigned in the constructors.
        /// </summary>
        private boAccountGroupList m_Parent;

        /// <summary>
        /// Starts a new group: the fresh record is marked New before RecordInit, the same tracking
        /// state Copy returns a loaded group to.
        /// </summary>
        internal borAccountGroup(boAccountGroupList parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            dorAccountGroup rec = new dorAccountGroup();
            rec.RecState = DataRecState.New;
            RecordInit(rec);
        }

        /// <summary>
        /// Wraps a record already read, keeping the RecState it arrived with.
        /// </summary>
        internal borAccountGroup(boAccountGroupList parent, dorAccountGroup rec)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            RecordInit(rec);
        }

        /// <summary>
        /// The parent's list is the binding list this record belongs to.
        /// </summary>
        protected override IBindingList RecordList
        {
            get { return m_Parent.List; }
        }

        public override int ID
        {
            get { return REC.ID; }
        }

        public string Code
        {
            get { return REC.Code; }
            // Only Code registers change flag 1 as well as its field name; flag 1 is a change flag
            // an ao class can test with GetParam, as the account manager's save does to run a
            // uniqueness test on Code.
            set { REC.Code = value; RegisterChange(1, "Code"); }
        }

        public string ExtCode
        {
            get { return REC.ExtCode; }
            set { REC.ExtCode = value; RegisterChange("ExtCode"); }
        }

        public string Name
        {
            get { return REC.Name; }
            set { REC.Name = value; RegisterChange("Name"); }
        }

        public bool Inactive
        {
            get { return REC.Inactive; }
            set { REC.Inactive = value; RegisterChange("Inactive"); }
        }

        public int NumberSeries
        {
            get { return REC.NumberSeries; }
            set { REC.NumberSeries = value; RegisterChange("NumberSeries"); }
        }

        public int PayTermsID
        {
            get { return REC.PayTermsID; }
            set { REC.PayTermsID = value; RegisterChange("PayTermsID"); }
        }

        public int FinChargeID
        {
            get { return REC.FinChargeID; }
            set { REC.FinChargeID = value; RegisterChange("FinChargeID"); }
        }

        public int CurrencyID
        {
            get { return REC.CurrencyID; }
            set { REC.CurrencyID = value; RegisterChange("CurrencyID"); }
        }

        public int ManagerID
        {
            get { return REC.ManagerID; }
            set { REC.ManagerID = value; RegisterChange("ManagerID"); }
        }

        public int CountryID
        {
            get { return REC.CountryID; }
            set { REC.CountryID = value; RegisterChange("CountryID"); }
        }

        public int RegionID
        {
            get { return REC.RegionID; }
            set { REC.RegionID = value; RegisterChange("RegionID"); }
        }

        public int LocationID
        {
            get { return REC.LocationID; }
            set { REC.LocationID = value; RegisterChange("LocationID"); }
        }

        public int StatementType
        {
            get { return REC.StatementType; }
            set { REC.StatementType = value; RegisterChange("StatementType"); }
        }

        public decimal CreditLimit
        {
            get { return REC.CreditLimit; }
            set { REC.CreditLimit = value; RegisterChange("CreditLimit"); }
        }

        public AccountCreditLimitCheck CreditLimitCheck
        {
            get { return REC.CreditLimitCheck; }
            set { REC.CreditLimitCheck = value; RegisterChange("CreditLimitCheck"); }
        }

        public AccountApplicationMethod ApplicationMethod
        {
            get { return REC.ApplicationMethod; }
            set { REC.ApplicationMethod = value; RegisterChange("ApplicationMethod"); }
        }

        /// <summary>
        /// Blocks a save when Code is null or empty.
        /// </summary>
        protected override void RecordBeforeUpdate()
        {
            // Only null and empty are tested, so a Code of a single space still passes this check.
            if (String.IsNullOrEmpty(Code))
                throw new ValidationException(ResAppText.ValueNotBlank("Code"));
        }

        /// <summary>
        /// Hands this record to the parent list's Update; the record does no saving of its own.
        /// </summary>
        public void Update()
        {
            m_Parent.Update(this);
        }

        public void Delete()
        {
            m_Parent.Delete(this);
        }

        public bool Resync()
        {
            return m_Parent.Resync(this);
        }

        /// <summary>
        /// Used by Copy: tracking returns to New and ID becomes 0, so saving makes a new group.
        /// </summary>
        internal void Copy()
        {
            REC.ResetChanges(DataRecState.New);
            // The other fields keep their loaded values, so a copy of group 12 keeps its Code and
            // Name but has ID 0.
            REC.ID = 0;
        }
    }

    /// <summary>
    /// Read-only lookup of account groups, filled from the action object's select.
    /// </summary>
    [NumberAttribute(101101005)]
    public class loAccountGroup : loBase<lorAccountGroup, aoAccountGroup>
    {
        public loAccountGroup(IBusinessContext ctx) : base(ctx)
        {}

        public override void Load()
        {
            // The base Load runs first, then the groups from the select are added.
            base.Load();
            // BaseSelect with no query and no key; a null result or a null list leaves the lookup
            // with only what base.Load left in it.
            dolRecord<dorAccountGroup> dol = (dolRecord<dorAccountGroup>)BaseSelect(null, null);
            if (dol == null || dol.List == null)
                return;

            foreach (dorAccountGroup dor in dol.List)
            {
                lorAccountGroup rec = new lorAccountGroup(this, dor);
                // Each group goes both into HT, keyed by its ID, and into LS, in the order the
                // select returned.
                base.HT.Add(rec.ID, rec);
                base.LS.Add(rec);
            }
        }

        /// <summary>
        /// Builds a placeholder from just an ID and a code, using the constructor that marks any
        /// non-zero ID inactive.
        /// </summary>
        protected override lorAccountGroup CreateRec(int id, string code)
        {
            return new lorAccountGroup(this, id, code);
        }
    }

    public class lorAccountGroup : lorBase
    {
        private loAccountGroup m_Parent;
        /// <summary>
        /// The record behind every property; a placeholder's record has only ID, Code and Inactive
        /// set.
        /// </summary>
        private dorAccountGroup m_Group;

        /// <summary>
        /// Placeholder carrying only ID and Code; inactive unless ID is 0.
        /// </summary>
        internal lorAccountGroup(loAccountGroup parent, int id, string code)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            m_Group = new dorAccountGroup();
            m_Group.ID = id;
            m_Group.Code = code;
            // For example, id 0 with a null code gives an active blank entry, while id 42 gives an
            // entry that reports Inactive as true.
            m_Group.Inactive = (id != 0);
        }

        internal lorAccountGroup(loAccountGroup parent, dorAccountGroup dor)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (dor == null)
                throw new ArgumentNullException("record");

            m_Parent = parent;
            // The lookup record holds the same dorAccountGroup instance it was given rather than a
            // copy of it.
            m_Group = dor;
        }

        public override int ID { get { return m_Group.ID; } }
        public override string Code { get { return m_Group.Code; } }
        public override string Name { get { return m_Group.Name; } }
        public override bool Inactive { get { return m_Group.Inactive; } }

        /// <summary>
        /// Group defaults read straight from the record; a placeholder's record leaves them as a
        /// new dorAccountGroup holds them.
        /// </summary>
        public int NumberSeries { get { return m_Group.NumberSeries; } }
        public int PayTermsID { get { return m_Group.PayTermsID; } }
        public int FinChargeID { get { return m_Group.FinChargeID; } }
        public int CurrencyID { get { return m_Group.CurrencyID; } }
        public int ManagerID { get { return m_Group.ManagerID; } }
        public int CountryID { get { return m_Group.CountryID; } }
        public int RegionID { get { return m_Group.RegionID; } }
        public int LocationID { get { return m_Group.LocationID; } }
        public int StatementType { get { return m_Group.StatementType; } }
        public decimal CreditLimit { get { return m_Group.CreditLimit; } }
        public AccountCreditLimitCheck CreditLimitCheck { get { return m_Group.CreditLimitCheck; } }
        public AccountApplicationMethod ApplicationMethod { get { return m_Group.ApplicationMethod; } }
    }

    /// <summary>
    /// Resolves group values through the dictionary resolver given to the base class.
    /// </summary>
    public class lomAccountGroup : lomBase<lorAccountGroup>
    {
        public lomAccountGroup(DictionaryResolver<lorAccountGroup> dic) : base(dic)
        {}

        /// <summary>
        /// 0 returns null. Any other ID must resolve to a valid group, or a ValidationException
        /// is thrown.
        /// </summary>
        public lorAccountGroup Resolve(int value)
        {
            lorAccountGroup rec = null;
            if (value != 0)
            {
                rec = base.Dictionary[value];
                // A missing entry and an invalid one raise the same ValidationException naming the
                // ID, e.g. Resolve(5) when no valid group 5 is held.
                if (rec == null || !rec.IsValid)
                    throw new ValidationException(ResAppText.ValueInvalid(rhAccountGroup.TableName, rhSysRecord.Field.ID, value));
            }
            return rec;
        }

        /// <summary>
        /// A null or empty code returns null. Any other code must resolve to a valid group, or a
        /// ValidationException is thrown.
        /// </summary>
        public lorAccountGroup Resolve(string value)
        {
            lorAccountGroup rec = null;
            // A blank such as a single space is not empty, so it is looked up like any other code.
            if (!String.IsNullOrEmpty(value))
            {
                rec = base.Dictionary[value];
                // The exception names the Code field and the code given, so the message matches
                // what was typed.
                if (rec == null || !rec.IsValid)
                    throw new ValidationException(ResAppText.ValueInvalid(rhAccountGroup.TableName, rhSysLookup.Field.Code, value));
            }
            return rec;
        }
    }
}
