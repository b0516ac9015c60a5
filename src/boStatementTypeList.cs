using System;
using System.Collections.Generic;
using System.Linq;

using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Provides services to access and edit the list of Statement type objects.
    /// </summary>
    public class boStatementTypeList : boListEdit<borStatementType, dorStatementType, aoStatementType>
    {
        public readonly ContextHelper CH;
        /// <summary>
        /// Datasets keyed and ordered by their ID, so Datasets returns them in ascending ID order.
        /// </summary>
        internal readonly SortedList<int, IStatementDataset> datasets;

        /// <summary>
        /// Instantiates this business-object instance for the application context.
        /// </summary>
        /// <param name="ctx">The business execution context.</param>
        public boStatementTypeList(IBusinessContext ctx) : base(ctx)
        {
            CH = new ContextHelper(base.Context);
            datasets = new SortedList<int, IStatementDataset>();
        }

        /// <summary>
        /// Gets all statement datasets.
        /// </summary>
        public IEnumerable<IStatementDataset> Datasets
        {
            get { return datasets.Values.AsEnumerable(); }
        }

        /// <summary>
        /// Evaluates whether the current user has permission to perform the specified access.
        /// </summary>
        /// <param name="access">The access being controlled by this property - either View or Modify.</param>
        /// <returns>Whether the user has permission to the requested access type.</returns>
        public override Boolean AccessOK(AccessTokenType access)
        {
            bool ret;

            if (access == AccessTokenType.View)
                ret = CH.AccessOK("50.00");
            else
                ret = CH.AccessOK("50.50");

            return ret;
        }

        /// <summary>
        /// Gets the table schema for this list-object.
        /// </summary>
        /// <returns>The table schema instance.</returns>
        protected override rrTable GetTable()
        {
            return TableSchema.Blank("AR_StatementType", "Code");
        }

        protected override borStatementType CreateRec(dorStatementType dor)
        {
            return new borStatementType(this, dor);
        }

        protected override void ListChanged()
        {
            // Any change to the list resets the cached statement-type list in the context
            // dictionary.
            base.Context.Dictionary.Reset<loStatementType>();
        }

        public void LoadDataset(IStatementDataset[] list)
        {
            IStatementDataset dataset;

            // Always clears first, so a null list leaves no datasets loaded.
            datasets.Clear();

            if (list == null)
                return;

            for (int i = 0; i < list.Length; i++)
            {
                dataset = list[i];
                // A later dataset with an ID already present replaces the earlier one.
                datasets[dataset.ID] = dataset;
            }
        }

        public borStatementType Init()
        {
            // Creates a new record that has not been saved yet.
            return new borStatementType(this);
        }

        public borStatementType Copy(int ID, borStatementTypeEditMode mode)
        {
            borStatementType ret;

            // Returns null when ID does not resolve to a record.
            ret = this.Edit(ID, mode);
            if (ret != null)
                ret.ResetAsNew();

            return ret;
        }

        public borStatementType Edit(int ID, borStatementTypeEditMode mode)
        {
            dorStatementType dor;
            borStatementType ret;
            string ModeCode;

            // The mode code is "E" for edit, or "EF" when the mode is Full.
            ModeCode = this.GetModeCode(mode);

            dor = this.GetRecord(ParamEncoder.EncodeKey(ID), ModeCode);
            ret = (dor == null ? null : new borStatementType(this, dor));

            return ret;
        }

        private string GetModeCode(borStatementTypeViewMode mode)
        {
            string code = "V";

            if (mode == borStatementTypeViewMode.Full)
                code += "F";

            return code;
        }

        private string GetModeCode(borStatementTypeEditMode mode)
        {
            string code = "E";

            if (mode == borStatementTypeEditMode.Full)
                code += "F";

            return code;
        }
    }
}
