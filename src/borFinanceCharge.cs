/*
 * Models finance-charge records in two forms. borFinanceCharge is the editable wrapper: its
 * setters validate, write to the underlying dorFinanceCharge and register each change. Its Update,
 * Delete and Resync calls are forwarded to the owning boFinanceChargeList. loFinanceCharge loads
 * the records into a lookup kept by ID and in fetch order, wrapping each in a read-only
 * lorFinanceCharge. lomFinanceCharge then maps an ID or code back to that entry and rejects
 * unknown or invalid ones.
 */
using System;
using System.ComponentModel;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
    public class borFinanceCharge : borBase<dorFinanceCharge>, IRecordDelete, IRecordUpdate, IRecordResync
    {
        /// <summary>
        /// Owning list. It supplies RecordList and receives Update, Delete and Resync, which is why
        /// both constructors refuse null.
        /// </summary>
        private boFinanceChargeList    m_Parent;

        /// <summary>
        /// Starts a blank record marked Added for a new finance charge.
        /// </summary>
        internal borFinanceCharge(boFinanceChargeList parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            dorFinanceCharge rec = new dorFinanceCharge();
            rec.RecState = DataRecState.Added;
            RecordInit(rec);
        }

        /// <summary>
        /// Wraps a fetched record. If none is given, a blank record marked Modified is used
        /// instead.
        /// </summary>
        internal borFinanceCharge(boFinanceChargeList parent, dorFinanceCharge rec)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            if (rec == null)
            {
                rec = new dorFinanceCharge();
                rec.RecState = DataRecState.Modified;
            }

            RecordInit(rec);
        }

        protected override IBindingList RecordList
        {
            get { return m_Parent.List; }
        }

        #region READ-ONLY PROPERTIES

        public override int ID
        {
            get { return REC.ID; }
        }

        #endregion

        #region BACK-END PROPERTIES

        public string Code
        {
            get { return REC.Code; }
            set
            {
                REC.Code = value;
                RegisterChange(1, "Code");
            }
        }

        public string ExtCode
        {
            get { return REC.ExtCode; }
            set
            {
                REC.ExtCode = value;
                RegisterChange("ExtCode");
            }
        }

        public virtual string Name
        {
            get { return REC.Name; }
            set
            {
                REC.Name = value;
                RegisterChange("Name");
            }
        }

        public bool Inactive
        {
            get { return REC.Inactive; }
            set
            {
                REC.Inactive = value;
                RegisterChange("Inactive");
            }
        }
    
        public decimal MinimumCharge
        {
            get { return REC.MinimumCharge; }
            set
            {
                // A negative value throws before REC is touched, so the stored charge and change
                // flags stay as they were. Zero is accepted.
                if (value < 0)
                    throw new ValidationException(ResAppText.ValueMustPositive(rhFinanceCharge.Field.MinimumCharge));
                REC.MinimumCharge = value;
                RegisterChange("MinimumCharge");
            }
        }

        public Double AnnualInterestRate
        {
            get { return REC.AnnualInterestRate; }
            set
            {
                // Same rule as MinimumCharge: -0.5 throws, while 0 and 12.5 are stored.
                if (value < 0)
                    throw new ValidationException(ResAppText.ValueMustPositive(rhFinanceCharge.Field.AnnualInterestRate));
                REC.AnnualInterestRate = value;
                RegisterChange("AnnualInterestRate");
            }
        }

        public bool ApplyToFinCharge
        {
            get { return REC.ApplyToFinCharge; }
            set
            {
                REC.ApplyToFinCharge = value;
                RegisterChange("ApplyToFinCharge");
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Refuses a null or empty Code with a ValidationException whenever the base runs this
        /// hook.
        /// </summary>
        protected override void RecordBeforeUpdate() 
        {
            if (String.IsNullOrEmpty(Code))
                throw new ValidationException(ResAppText.ValueNotBlank("Code"));
        }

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
        /// Turns a loaded record into an unsaved copy. Change tracking restarts in the Added state,
        /// and ID is then set to 0 so the copy no longer points at its source.
        /// </summary>
        internal void reset()
        {
            REC.ResetChanges(DataRecState.Added);
            REC.ID = 0;
        }

        #endregion

    }   // borFinanceCharge

    [NumberAttribute(101101001)]
    public class loFinanceCharge : loBase<lorFinanceCharge, aoFinanceCharge>
    {
        public loFinanceCharge(IBusinessContext ctx) : base(ctx)
        {}

        /// <summary>
        /// base.Load runs first. Then every record is fetched with no query and added to HT keyed
        /// by ID and to LS in fetch order. A null result or null list leaves only what base.Load
        /// set up.
        /// </summary>
        public override void Load() 
        {
            base.Load();
            dolRecord<dorFinanceCharge> dol = (dolRecord<dorFinanceCharge>)BaseSelect(null, null);
            if (dol == null || dol.List == null)
                return;

            lorFinanceCharge rec;
            for (int i = 0; i < dol.List.Length; i++)
            {
                rec = new lorFinanceCharge(this, dol.List[i]);
                base.HT.Add(rec.ID, rec);
                base.LS.Add(rec);
            }
        }

        /// <summary>
        /// Builds a placeholder entry from just an ID and a code.
        /// </summary>
        protected override lorFinanceCharge CreateRec(int id, string code)
        {
            return new lorFinanceCharge (this, id, code);
        }

    }   // loFinanceCharge

    public class lorFinanceCharge : lorBase, IFinanceChargeEntry
    {
        private loFinanceCharge     m_Parent;
        private dorFinanceCharge    m_FinanceCharge;

        /// <summary>
        /// Placeholder with only ID and Code filled. Inactive is set true for any nonzero ID and
        /// false for ID 0.
        /// </summary>
        internal lorFinanceCharge(loFinanceCharge parent, int id, string code)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            
            m_Parent = parent;
            m_FinanceCharge = new dorFinanceCharge();
            m_FinanceCharge.ID = id;
            m_FinanceCharge.Code = code;
            m_FinanceCharge.Inactive = (id != 0);
        }

        /// <summary>
        /// Wraps a loaded record, which every property below reads from.
        /// </summary>
        internal lorFinanceCharge(loFinanceCharge parent, dorFinanceCharge dor)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (dor == null)
                throw new ArgumentNullException("record");

            m_Parent = parent;
            m_FinanceCharge = dor;
        }

        #region IRecord PROPERTIES

        public override int ID
        {
            get { return m_FinanceCharge.ID; }
        }

        public override string Code
        {
            get { return m_FinanceCharge.Code; }
        }
        
        public override string Name
        {
            get { return m_FinanceCharge.Name; }
        }
        
        public override bool Inactive
        {
            get { return m_FinanceCharge.Inactive; }
        }

        #endregion

        public decimal MinimumCharge
        {
            get { return m_FinanceCharge.MinimumCharge; }
        }
    
        public double AnnualInterestRate
        {
            get { return m_FinanceCharge.AnnualInterestRate; }
        }

        public bool ApplyToFinCharge
        {
            get { return m_FinanceCharge.ApplyToFinCharge; }
        }

    }   // lorFinanceCharge

    public class lomFinanceCharge : lomBase<lorFinanceCharge>
    {
        public lomFinanceCharge (DictionaryResolver<lorFinanceCharge> dic) : base(dic)
        {}

        /// <summary>
        /// ID 0 returns null without a lookup. Any other ID must map to an entry whose IsValid is
        /// true, or a ValidationException naming the ID field is thrown. For example, Resolve(0)
        /// gives null, while an ID absent from the dictionary throws.
        /// </summary>
        public lorFinanceCharge Resolve(int value)
        {
            lorFinanceCharge rec = null;
            if (value != 0) 
            {
                rec = base.Dictionary[value];
                if (rec == null || !rec.IsValid)
                    throw new ValidationException(ResAppText.ValueInvalid(rhFinanceCharge.TableName,
                                                                          rhSysRecord.Field.ID,
                                                                          value));
            }

            return rec;
        }

        /// <summary>
        /// Same rule by code: a null or empty code returns null. An unknown or invalid code throws
        /// with the Code field named.
        /// </summary>
        public lorFinanceCharge Resolve(string value)
        {
            lorFinanceCharge rec = null;
            if (!String.IsNullOrEmpty(value))
            {
                rec = base.Dictionary[value];
                if (rec == null || !rec.IsValid)
                    throw new ValidationException(ResAppText.ValueInvalid(rhFinanceCharge.TableName,
                                                                          rhSysLookup.Field.Code,
                                                                          value));
            }

            return rec;
        }

    }   // lomFinanceCharge


}
