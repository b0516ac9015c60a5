/*
 * Editable statement type record tied to its boStatementTypeList owner, which supplies the bound
 * list and the dataset table and does the Update, Delete and Resync work this record forwards to.
 * Setters write into the underlying record and register the change by field name. A non-empty
 * Template marks the type as customized, and that locks DataSet, so a dataset change has to happen
 * while Template is still empty. Before an update, Code must not be blank.
 */
using System;
using System.Collections.Generic;

using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;
using MELDADEX.AR.BO;

namespace MELDADEX.RMS.AR.BO
{
    public class borStatementType : borBase<dorStatementType>, IRecordDelete, IRecordUpdate, IRecordResync
    {
        private boStatementTypeList owner;

        /// <summary>
        /// Starts a blank record in the New state, so it counts as not yet stored.
        /// </summary>
        internal borStatementType(boStatementTypeList parent)
        {
            if (parent == null) { throw new ArgumentNullException("parent"); }

            this.owner = parent;

            dorStatementType rec = new dorStatementType();
            rec.RecState = DataRecState.New;

            base.RecordInit(rec);
        }

        /// <summary>
        /// Wraps rec; when rec is null a blank record in the Unchanged state is used instead, so it
        /// does not count as a pending new record.
        /// </summary>
        internal borStatementType(boStatementTypeList parent, dorStatementType rec)
        {
            if (parent == null) { throw new ArgumentNullException("parent"); }

            this.owner = parent;

            if (rec == null)
            {
                rec = new dorStatementType();
                rec.RecState = DataRecState.Unchanged;
            }

            base.RecordInit(rec);
        }

        protected override System.ComponentModel.IBindingList RecordList
        {
            get { return owner.List; }
        }

        public override int ID
        {
            get { return this.REC.ID; }
        }

        public string Code
        {
            get { return this.REC.Code; }
            set
            {
                this.REC.Code = value;
                RegisterChange(1, "Code");
            }
        }

        public string ExtCode
        {
            get { return this.REC.ExtCode; }
            set
            {
                this.REC.ExtCode = value;
                RegisterChange("ExtCode");
            }
        }

        public virtual string Name
        {
            get { return this.REC.Name; }
            set
            {
                this.REC.Name = value;
                RegisterChange("Name");
            }
        }

        public bool Inactive
        {
            get { return this.REC.Inactive; }
            set
            {
                this.REC.Inactive = value;
                RegisterChange("Inactive");
            }
        }

        /// <summary>
        /// Assigning the current value does nothing; a different value throws ValidationException
        /// while Customized is true, so Template must be cleared before the dataset can change.
        /// </summary>
        public int DataSet
        {
            get { return this.REC.DataSet; }
            set
            {
                if (this.REC.DataSet != value)
                {
                    if (this.Customized)
                        throw new ValidationException(ResAppText.ValueReadOnly(rhStatementType.Field.DataSet, ResArText.Text("STMTYPE_MSG_DAT")));

                    this.REC.DataSet = value;
                    RegisterChange("DataSet");
                }
            }
        }

        public string Template
        {
            get { return this.REC.Template; }
            set
            {
                this.REC.Template = value;
                RegisterChange("Template");
            }
        }

        public string Options
        {
            get { return this.REC.Options; }
        }

        /// <summary>
        /// True whenever Template has text; a null or empty Template gives false and leaves DataSet
        /// editable.
        /// </summary>
        public bool Customized
        {
            get { return !string.IsNullOrEmpty(this.REC.Template); }
        }

        /// <summary>
        /// Looks up the owner's dataset table by this record's DataSet number; when there is no
        /// entry, the result is whatever TryGetValue leaves in entity.
        /// </summary>
        public IStatementDataset GetDataset()
        {
            IStatementDataset entity;
            owner.datasets.TryGetValue(this.REC.DataSet, out entity);

            return entity;
        }

        /// <summary>
        /// Rejects a null or empty Code with ValidationException before the owner writes the
        /// record.
        /// </summary>
        protected override void RecordBeforeUpdate()
        {
            if (string.IsNullOrEmpty(this.REC.Code)) { throw new ValidationException(ResAppText.ValueNotBlank("Code")); }
        }

        public void Update()
        {
            owner.Update(this);
        }

        public void Delete()
        {
            owner.Delete(this);
        }

        public bool Resync()
        {
            return owner.Resync(this);
        }

        /// <summary>
        /// Resets the change state to New and clears the ID to 0, so the record looks like one that
        /// has never been stored.
        /// </summary>
        internal void ResetAsNew()
        {
            this.REC.ResetChanges(DataRecState.New);

            this.REC.ID = 0;
        }
    }
}
