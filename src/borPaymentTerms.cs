/*
 * Models payment-terms records in two forms, in the same shape as the finance-charge classes.
 * borPaymentTerms is the editable wrapper: its setters validate, write to the underlying
 * dorPaymentTerms and register changes. Its Update, Delete and Resync calls go to the owning
 * boPaymentTermsList. loPaymentTerms loads the records into a lookup of read-only lorPaymentTerms
 * entries. lomPaymentTerms resolves an ID or code against that lookup and throws for unknown or
 * invalid entries.
 */
using System;
using System.ComponentModel;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.AR.BO
{
    public class borPaymentTerms : borBase<dorPaymentTerms>, IRecordDelete, IRecordUpdate, IRecordResync
    {
        /// <summary>
        /// Owning list. It supplies RecordList and receives Update, Delete and Resync, so both
        /// constructors refuse null.
        /// </summary>
        private boPaymentTermsList m_Parent;

        /// <summary>
        /// Used by boPaymentTermsList.Init to start a brand-new record marked Added.
        /// </summary>
        internal borPaymentTerms(boPaymentTermsList parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            dorPaymentTerms rec = new dorPaymentTerms();
            rec.RecState = DataRecState.Added;
            RecordInit(rec);
        }

        /// <summary>
        /// Used by boPaymentTermsList.CreateRec and Edit to wrap a record fetched through the list.
        /// </summary>
        internal borPaymentTerms(boPaymentTermsList parent, dorPaymentTerms rec)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            m_Parent = parent;
            // With no record supplied, a blank one marked Added is used, as Init makes it.
            if (rec == null)
            {
                rec = new dorPaymentTerms();
                rec.RecState = DataRecState.Added;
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
                // Code registers its change under CheckUniqueCode_ParamNo. aoPaymentTerms.Insert
                // checks that parameter with GetParam before testing the code for uniqueness.
                RegisterChange(dorPaymentTerms.CheckUniqueCode_ParamNo, "Code");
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
    
        public PaymentTermsDateDue DateDueType
        {
            get { return REC.DateDueType; }
            set
            {
                REC.DateDueType = value;
                RegisterChange("DateDueType");
            }
        }

        public int GracePeriod 
        {
            get { return REC.GracePeriod; } 
            set
            {
                // A negative grace period throws before REC changes. So 0 and 30 are stored, while
                // -1 is refused and leaves the old value.
                if (value < 0)
                    throw new ValidationException(ResAppText.ValueMustPositive(rhPaymentTerms.Field.GracePeriod));
                REC.GracePeriod = value;
                RegisterChange("GracePeriod");
            }
        }

        public decimal MinimumPayment 
        {
            get { return REC.MinimumPayment; } 
            set
            {
                // Same rule for MinimumPayment: a negative amount throws, and zero passes.
                if (value < 0)
                    throw new ValidationException(ResAppText.ValueMustPositive(rhPaymentTerms.Field.MinimumPayment));
                REC.MinimumPayment = value;
                RegisterChange("MinimumPayment");
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Only blankness is checked here. Uniqueness is tested in aoPaymentTerms.Insert when the
        /// Code parameter flag is set.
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
        /// Called by boPaymentTermsList.Copy. Change tracking restarts as Added, then ID becomes 0,
        /// so the copy does not carry the source record's ID.
        /// </summary>
        internal void reset()
        {
            REC.ResetChanges(DataRecState.Added);
            REC.ID = 0;
        }

        #endregion

    }   // borPaymentTerms

    [NumberAttribute(101101002)]
    public class loPaymentTerms : loBase<lorPaymentTerms, aoPaymentTerms>
    {
        public loPaymentTerms(IBusinessContext ctx) : base(ctx)
        {}

        /// <summary>
        /// base.Load runs before the fetch. A null result or null list returns early and adds no
        /// entries.
        /// </summary>
        public override void Load() 
        {
            base.Load();
            dolRecord<dorPaymentTerms> dol = (dolRecord<dorPaymentTerms>)BaseSelect(null, null);
            if (dol == null || dol.List == null)
                return;

            lorPaymentTerms rec;
            for (int i = 0; i < dol.List.Length; i++)
            {
                rec = new lorPaymentTerms(this, dol.List[i]);
                // HT gives lookup by ID and LS keeps fetch order. Both hold the same entry object.
                base.HT.Add(rec.ID, rec);
                base.LS.Add(rec);
            }
        }

        /// <summary>
        /// Builds a placeholder entry from just an ID and a code.
        /// </summary>
        protected override lorPaymentTerms CreateRec(int id, string code)
        {
            return new lorPaymentTerms (this, id, code);
        }

    }   // loPaymentTerms

    public class lorPaymentTerms : lorBase
    {
        private loPaymentTerms      m_Parent;
        private dorPaymentTerms     m_PaymentTerms;

        /// <summary>
        /// Placeholder with only ID and Code set. Inactive is true for any nonzero ID and false
        /// only when ID is 0.
        /// </summary>
        internal lorPaymentTerms(loPaymentTerms parent, int id, string code)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            
            m_Parent = parent;
            m_PaymentTerms = new dorPaymentTerms();
            m_PaymentTerms.ID = id;
            m_PaymentTerms.Code = code;
            m_PaymentTerms.Inactive = (id != 0);
        }

        /// <summary>
        /// Wraps a loaded record, which every property below reads from.
        /// </summary>
        internal lorPaymentTerms(loPaymentTerms parent, dorPaymentTerms dor)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (dor == null)
                throw new ArgumentNullException("record");

            m_Parent = parent;
            m_PaymentTerms = dor;
        }

        #region IRecord PROPERTIES

        public override int ID
        {
            get { return m_PaymentTerms.ID; }
        }

        public override string Code
        {
            get { return m_PaymentTerms.Code; }
        }
        
        public override string Name
        {
            get { return m_PaymentTerms.Name; }
        }
        
        public override bool Inactive
        {
            get { return m_PaymentTerms.Inactive; }
        }

        #endregion

        public PaymentTermsDateDue DateDueType
        { 
            get { return m_PaymentTerms.DateDueType; } 
        }

        public int GracePeriod
        {
            get { return m_PaymentTerms.GracePeriod; }
        }

        public decimal MinimumPayment
        {
            get { return m_PaymentTerms.MinimumPayment; }
        }

    }   // lorPaymentTerms

    public class lomPaymentTerms : lomBase<lorPaymentTerms>
    {
        public lomPaymentTerms (DictionaryResolver<lorPaymentTerms> dic) : base(dic)
        {}

        /// <summary>
        /// ID 0 returns null without touching the dictionary. Any other ID must find an entry whose
        /// IsValid is true. Otherwise a ValidationException names the table, the ID field and the
        /// value.
        /// </summary>
        public lorPaymentTerms Resolve(int value)
        {
            lorPaymentTerms rec = null;
            if (value != 0) 
            {
                rec = base.Dictionary[value];
                if (rec == null || !rec.IsValid)
                    throw new ValidationException(ResAppText.ValueInvalid(rhPaymentTerms.TableName,
                                                                          rhSysRecord.Field.ID,
                                                                          value));
            }

            return rec;
        }

        /// <summary>
        /// By code: Resolve("") and Resolve(null) return null. A code with no entry, or whose entry
        /// is not valid, throws with the Code field named.
        /// </summary>
        public lorPaymentTerms Resolve(string value)
        {
            lorPaymentTerms rec = null;
            if (!String.IsNullOrEmpty(value))
            {
                rec = base.Dictionary[value];
                if (rec == null || !rec.IsValid)
                    throw new ValidationException(ResAppText.ValueInvalid(rhPaymentTerms.TableName,
                                                                          rhSysLookup.Field.Code,
                                                                          value));
            }

            return rec;
        }

    }   // lomPaymentTerms


}
