using System;

using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

using MELDADEX.RMS.BO;
using MELDADEX.RMS.Common;

namespace MELDADEX.RMS.AR.BO
{
    /// <summary>
    /// Provides business services to access and edit the POS configuration.
    /// </summary>
    public class boPosConfiguration : boBaseObject<aoSysAppData>
    {
        /// <summary>
        /// Permission checks, and the tender lookup in the tender setters, go through this helper,
        /// which is bound to the context passed to the constructor.
        /// </summary>
        public readonly ContextHelper CH;

        #region Attributes

        /// <summary>
        /// Stored under key 101110003. Changes to it are tracked as data status 0.
        /// </summary>
        private datAccountPosSettings settings;
        /// <summary>
        /// Stored under key 101110004. Changes to it are tracked as data status 1.
        /// </summary>
        private datAccountPosVariable posVariables;

        /// <summary>
        /// Cached lookup for settings.TenderType. Null means it has not been resolved yet, or that
        /// no tender is set.
        /// </summary>
        private lorTender tender;
        private borItemBase paymentItem;

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Instantiates this business-object instance.
        /// </summary>
        /// <param name="ctx">The business execution context.</param>
        public boPosConfiguration(IBusinessContext ctx) : base(ctx)
        {
            CH = new ContextHelper(base.Context);
        }

        #endregion Constructor

        #region Access-permissions

        /// <summary>
        /// Evaluates whether the current user has permission to perform the specified access.
        /// </summary>
        /// <param name="access">The access being controlled by this property - either View or Modify.</param>
        /// <returns>Whether the user has permission to the requested access type.</returns>
        public override bool AccessOK(APP.Common.AccessTokenType access)
        {
            // Only View needs "50.00". Every other access type, Modify included, needs "50.10.20".
            bool ret;

            if (access == APP.Common.AccessTokenType.View)
                ret = CH.AccessOK("50.00");
            else
                ret = CH.AccessOK("50.10.20");

            return ret;
        }

        #endregion Access-permissions

        #region Load and Save

        /// <summary>
        /// Loads the data from the main rec of the business object
        /// </summary>
        public void Load()
        {
            recSysAppData rec;

            // A missing record leaves default settings instead of an error, so the object can be
            // used before anything has been saved.
            settings = new datAccountPosSettings();
            rec = this.ReadRecord(AccountPosSettings.KEY);
            if (rec != null)
                settings.Decode(rec.Text);

            // Drops the cached tender so CurrentTender looks it up again for the newly loaded
            // TenderType, and looks up the loaded payment item.
            tender = null;
            paymentItem = settings.PaymenItem == 0 ? null : borItem.Get(Context, settings.PaymenItem, borItemViewMode.Base);

            posVariables = new datAccountPosVariable();
            rec = this.ReadRecord(AccountPosVariable.KEY);
            if (rec != null)
                posVariables.Decode(rec.Text);

            // Marks the loaded values as unchanged, so the next Save writes nothing until a setter
            // registers a change.
            AcceptChanges();
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        public void Save()
        {
            recSysAppData rec;

            // Each record is written only if its own status index was flagged. Tender and
            // payment-item setters flag 0; variable setters flag 1.
            if (base.GetDataStatus(0))
            { // save settings
                rec = new recSysAppData(settings.Encode());
                this.WriteRecord(AccountPosSettings.KEY, rec);
                // Resets storage for the key just written so it does not keep the previous text.
                base.Context.Storage.Reset(AccountPosSettings.KEY);
            }

            if (base.GetDataStatus(1))
            { // save posVariables
                rec = new recSysAppData(posVariables.Encode());
                this.WriteRecord(AccountPosVariable.KEY, rec);
                base.Context.Storage.Reset(AccountPosVariable.KEY);
            }

            AcceptChanges();
        }

        private recSysAppData ReadRecord(int id)
        {
            return (recSysAppData)BaseGet(ParamEncoder.EncodeKey(id), null);
        }
        private void WriteRecord(int id, recSysAppData rec)
        {
            if (rec == null) throw new ArgumentNullException("rec");
            BasePost(rec, ParamEncoder.EncodeKey(id), "U");
        }

        #endregion Load and Save

        #region Behaviors

        /// <summary>
        /// Defines the type of tender, to be used in the posting operations.
        /// </summary>
        public int TenderType
        {
            get { return settings.TenderType; }
            set
            {
                lorTender lor = null;

                // Zero clears the tender. Any other ID must name a valid tender of the Local type,
                // or the value is rejected and nothing changes.
                if (value != 0)
                {
                    lor = CH.CoreDictionary.Tenders[value];
                    if (lor == null || !lor.IsValid || lor.Type != (int)ETenderType.Local)
                        throw new APP.Core.ValidationException(ResAppText.ValueInvalid(rhTender.TableName, rhSysRecord.Field.ID, value));
                }

                this.SetTender(lor);
            }
        }

        /// <summary>
        /// Defines the type of tender, to be used in the posting operations.
        /// </summary>
        public string TenderTypeCode
        {
            get
            {
                // With no tender this returns an empty string, while TenderTypeName returns null.
                return (settings.TenderType == 0 ? string.Empty : this.CurrentTender.Code);
            }
            set
            {
                lorTender lor = null;

                // A null or empty code clears the tender, the same as setting TenderType to 0.
                if (!string.IsNullOrEmpty(value))
                {
                    lor = CH.CoreDictionary.Tenders[value];
                    if (lor == null || !lor.IsValid || lor.Type != (int)ETenderType.Local)
                        throw new APP.Core.ValidationException(ResAppText.ValueInvalid(rhTender.TableName, rhSysLookup.Field.Code, value));
                }

                this.SetTender(lor);
            }
        }

        /// <summary>
        /// Defines the type of tender, to be used in the posting operations.
        /// </summary>
        public string TenderTypeName
        {
            get { return (settings.TenderType == 0 ? null : this.CurrentTender.Name); }
        }

        private lorTender CurrentTender
        {
            get {
                // Resolves the tender lazily from the stored ID and keeps the result until Load or
                // SetTender replaces it.
                if (tender == null)
                    tender = CH.CoreDictionary.Tenders[settings.TenderType];
                return tender;
            }
        }

        /// <summary>
        /// Keeps the cached tender and the stored ID in step: null stores 0.
        /// </summary>
        private void SetTender(lorTender lor)
        {
            tender = lor;
            settings.TenderType = (lor == null ? 0 : lor.ID);
            RegisterChange(0, "TenderType");
        }

        /// <summary>
        /// Defines the payment item, to be used in the posting operations.
        /// </summary>
        public int PaymenItem
        {
            get { return settings.PaymenItem; }
            set
            {
                borItemBase bor = null;

                if (value != 0)
                {
                    bor = borItem.Get(Context, value, borItemViewMode.Base);
                    if (bor == null)
                        throw new APP.Core.ValidationException(ResAppText.ValueInvalid(rhItem.TableName, rhSysRecord.Field.ID, value));
                }

                SetPaymenItem(bor);
            }
        }

        /// <summary>
        /// Defines the payment item, to be used in the posting operations.
        /// </summary>
        public string PaymenItemCode
        {
            get { return (paymentItem == null ? string.Empty : paymentItem.ItemLookupCode); }
            set
            {
                borItemBase bor = null;

                if (!string.IsNullOrEmpty(value))
                {
                    bor = borItem.Get(Context, value, true, borItemViewMode.Base);
                    if (bor == null)
                        throw new APP.Core.ValidationException(ResAppText.ValueInvalid(rhItem.TableName, rhItem.Field.ItemLookupCode, value));
                }

                SetPaymenItem(bor);
            }
        }

        /// <summary>
        /// Defines the payment item, to be used in the posting operations.
        /// </summary>
        public string PaymenItemName
        {
            get { return (paymentItem == null ? null : paymentItem.Description); }
        }

        /// <summary>
        /// Sets the payment item, to be used in the posting operations.
        /// </summary>
        /// <param name="bor">The payment item object</param>
        public void SetPaymenItem(borItemBase bor)
        {
            // A null item stores ID 0 and clears the item.
            paymentItem = bor;
            settings.PaymenItem = (bor == null ? 0 : bor.ID);
            RegisterChange(0, "PaymentItem");
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableAccount
        {
            // Each variable property maps to a fixed slot in posVariables: Account 0, AccountName
            // 1, BillingAccount 2, Balance 3, BalanceDue 4, CreditLimit 5, AvailableCredit 6,
            // Currency 7.
            get { return posVariables[0]; }
            set { this.SetVariable(0, value); }
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableAccountName
        {
            get { return posVariables[1]; }
            set { this.SetVariable(1, value); }
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableBillingAccount
        {
            get { return posVariables[2]; }
            set { this.SetVariable(2, value); }
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableBalance
        {
            get { return posVariables[3]; }
            set { this.SetVariable(3, value); }
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableBalanceDue
        {
            get { return posVariables[4]; }
            set { this.SetVariable(4, value); }
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableCreditLimit
        {
            get { return posVariables[5]; }
            set { this.SetVariable(5, value); }
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableAvailableCredit
        {
            get { return posVariables[6]; }
            set { this.SetVariable(6, value); }
        }

        /// <summary>
        /// Defines which variables can be entered during sales.
        /// </summary>
        public byte VariableCurrency
        {
            get { return posVariables[7]; }
            set { this.SetVariable(7, value); }
        }

        private void SetVariable(int index, byte value)
        {
            // Only values 0 to 10 are accepted. Anything above 10 is rejected before the slot is
            // changed.
            if (value < 0 || value > 10) throw new APP.Core.ValidationException(ResAppText.ValueInvalid());
            posVariables[index] = value;
            RegisterChange(1, "PosVariable");
        }

        #endregion Behaviors
    }
}
