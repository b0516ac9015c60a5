/*
 * Collects the choices for printing or e-mailing account statements and turns them into calls on
 * the base object. One of the two Init methods sets the starting state: the first sets only the
 * mode, dates and delivery method, and the second also sets the account, the statement number and
 * the statement type. Changing StatementMode afterwards resets the number and dates to match the
 * new mode. Validate checks that the current mode has the values it needs. GetStatements selects
 * through the account table query with a key built from the closing date, delivery method and
 * print count, and MarkStatement posts one record's encoded ID.
 */
using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;
using MELDADEX.AR.BO;
using MELDADEX.AR.DB;
using MELDADEX.AR.Common;

namespace MELDADEX.RMS.AR.BO
{
    public class paPrintStatement : boBaseObject<aoPrintStatement>
    {
        /// <summary>
        /// Settings, communication, statement and dictionary lookups all go through this helper
        /// built on the business context.
        /// </summary>
        public readonly ContextHelper CH;
        /// <summary>
        /// The mode, number and dates live here, and the Statement, StatementMode, StatementNumber,
        /// StartingDate and ClosingDate properties read and write this same instance.
        /// </summary>
        private datPrintStatement statement;

        /// <summary>
        /// Stays null until PrintCount is set, and a null count becomes an empty segment in the
        /// GetStatements key.
        /// </summary>
        private int? printCount;
        private StatementDeliveryMethod deliveryType;

        /// <summary>
        /// The resolved statement type value, which the second Init sets to 0 when there is no
        /// account.
        /// </summary>
        private int statementType;
        private lomStatementType statementTypeList;

        /// <summary>
        /// The query wraps the account table and is the query handed to BaseSelect in
        /// GetStatements.
        /// </summary>
        private rrTable table;
        private rrTableQuery query;

        /// <summary>
        /// Only stored and announced through NotifyChange; nothing in this class reads it.
        /// </summary>
        private int filterType;

        #region Construction

        /// <summary>
        /// Account and statementBase start as null, and mode, dates and delivery method are set
        /// only by one of the Init methods.
        /// </summary>
        public paPrintStatement(IBusinessContext ctx)
            : base(ctx)
        {
            this.account = null;
            this.statementBase = null;
            this.CH = new ContextHelper(this.Context);
            this.statement = new datPrintStatement();

            this.table = tsAccount.Build(this.Context);
            this.query = new rrTableQuery(this.table);

            // The type list gets its dictionary through getStatementTypeDictionary, which reads it
            // from CH, instead of taking a dictionary directly.
            this.statementTypeList = new lomStatementType(new DictionaryResolver<lorStatementType>(this.getStatementTypeDictionary));
        }

        #endregion

        #region Basic state management

        /// <summary>
        /// Sets up a run that is not tied to an account: BeyondDue mode with a closing date
        /// computed from today, while the account, statementBase and statement type are left as
        /// they are.
        /// </summary>
        public void Init()
        {
            this.statement.Mode = StatementPrintMode.BeyondDue;
            this.statement.Number = null;
            this.statement.StartingDate = null;
            this.statement.ClosingDate = CH.Settings.AccountBilling.CalcClosingDate(DateTime.Today, false);

            // Both the SMTP settings and the statement e-mail settings must be valid; if either is
            // not, delivery falls back to printing.
            if (this.CH.Communication.Smtp.IsValid && this.CH.Statement.EMail.IsValid)
                this.deliveryType = StatementDeliveryMethod.ToEMail;
            else
                this.deliveryType = StatementDeliveryMethod.ToPrint;
        }

        private borAccount account;
        private borAccountStatementBase statementBase;

        /// <summary>
        /// The passed account is not kept: it is reloaded by ID in the Base view mode. With no
        /// statement the mode is AllDue, and with a statement the mode is Single using that
        /// statement's number. In both cases the dates are cleared.
        /// </summary>
        public void Init(borAccountBase account, borAccountStatementBase statement)
        {
            if (account == null)
                this.account = null;
            else
                this.account = borAccount.Get((IBusinessContext)Context, account.ID, borAccountViewMode.Base);



            this.statementBase = statement;

            if (statement == null)
            {
                this.statement.Number = null;
                this.statement.Mode = StatementPrintMode.AllDue;
                this.statement.StartingDate = null;
                this.statement.ClosingDate = null;
            }
            else
            {
                this.statement.Number = statement.Number;
                this.statement.Mode = StatementPrintMode.Single;
                this.statement.StartingDate = null;
                this.statement.ClosingDate = null;
            }

            // E-mail only when the SMTP and statement e-mail settings are valid, as in the
            // parameterless Init.
            if (this.CH.Communication.Smtp.IsValid && this.CH.Statement.EMail.IsValid)
                this.deliveryType = StatementDeliveryMethod.ToEMail;
            else
                this.deliveryType = StatementDeliveryMethod.ToPrint;
            // The type comes from the reloaded account, or is 0 without one, and the type list is
            // built around that value before any code or name lookup.
            this.statementType = (this.account == null) ? 0 : this.account.StatementType;
            this.statementTypeList.Build(this.statementType);


        }

        #endregion

        #region Fields

        public rrTable Table { get { return this.table; } }
        public rrTableQuery Query { get { return this.query; } }
        public datPrintStatement Statement { get { return this.statement; } }

        public borAccount Account { get { return this.account; } }

        /// <summary>
        /// With no account, AccountNumber returns an empty string but AccountName returns null.
        /// </summary>
        public string AccountNumber { get { return (this.account == null) ? String.Empty : this.account.Number; } }
        public string AccountName { get { return (this.account == null) ? null : this.account.Name; } }

        /// <summary>
        /// Setting 0 clears the account and any other value reloads it by ID. The change is
        /// announced as "Account", not "AccountID".
        /// </summary>
        public int AccountID
        {
            get { return (this.account == null) ? 0 : this.account.ID; }
            set
            {
                if (value == 0)
                    this.account = null;
                else
                    this.account = borAccount.Get((IBusinessContext)Context, value, borAccountViewMode.Base);
                NotifyChange("Account");
            }
        }

        public StatementPrintMode StatementMode
        {
            get { return this.statement.Mode; }
            // Each mode clears or fills the number and dates before the mode is stored. A value
            // that matches no case leaves them unchanged but is still stored and announced.
            set
            {
                switch (value)
                {
                    case StatementPrintMode.AllDue:
                        this.statement.Number = null;
                        this.statement.StartingDate = null;
                        this.statement.ClosingDate = null;
                        break;
                    case StatementPrintMode.Single:
                        // Uses the statement given to the second Init; without one the number
                        // becomes 0, which Validate rejects for Single.
                        this.statement.Number = (this.statementBase == null) ? 0 : statementBase.Number;
                        this.statement.StartingDate = null;
                        this.statement.ClosingDate = null;
                        break;
                    case StatementPrintMode.BeyondDue:
                        this.statement.Number = null;
                        this.statement.StartingDate = null;
                        this.statement.ClosingDate = CH.Settings.AccountBilling.CalcClosingDate(DateTime.Today, false);
                        break;
                    case StatementPrintMode.Range:
                        this.statement.Number = null;
                        // The range starts the day after last month's closing date and ends at
                        // this month's; for example, if last month's date computes to the 31st,
                        // the start is the 1st of the following month.
                        this.statement.StartingDate = CH.Settings.AccountBilling.CalcClosingDate(DateTime.Today.AddMonths(-1), false).AddDays(1);
                        this.statement.ClosingDate = CH.Settings.AccountBilling.CalcClosingDate(DateTime.Today, false);
                        break;
                }
                this.statement.Mode = value;
                NotifyChange("StatementMode");
            }
        }

        /// <summary>
        /// These setters write straight through to the statement and raise no NotifyChange, unlike
        /// StatementMode.
        /// </summary>
        public int? StatementNumber
        {
            get { return this.statement.Number; }
            set { this.statement.Number = value; }
        }

        public DateTime? StartingDate
        {
            get { return this.statement.StartingDate; }
            set { this.statement.StartingDate = value; }
        }

        public DateTime? ClosingDate
        {
            get { return this.statement.ClosingDate; }
            set { this.statement.ClosingDate = value; }
        }

        public int? PrintCount
        {
            get { return this.printCount; }
            set
            {
                // Nullable equality counts null == null as equal, so setting null twice announces
                // only once.
                if (this.printCount == value)
                    return;
                this.printCount = value;
                NotifyChange("PrintCount");

            }
        }

        public StatementDeliveryMethod DeliveryMethod
        {
            get { return this.deliveryType; }
            set
            {
                this.deliveryType = value;
                NotifyChange("DeliveryMethod");
            }
        }

        public int FilterType
        {
            get { return this.filterType; }
            set
            {
                this.filterType = value;
                NotifyChange("FilterType");
            }
        }


        public int StatementType
        {
            get { return this.statementType; }
            // The int and code setters both resolve through the type list and then go through
            // SetStatementType.
            set { this.SetStatementType(this.statementTypeList.Resolve(value)); }
        }

        public string StatementTypeCode
        {
            get { return this.statementTypeList.GetCode(this.statementType); }
            set { this.SetStatementType(this.statementTypeList.Resolve(value)); }
        }

        public string StatementTypeName
        {
            get { return this.statementTypeList.GetName(this.statementType); }
        }

        private void SetStatementType(lorStatementType value)
        {
            // The stored type is whatever Load returns for the resolved entry, and "StatementType"
            // is announced even if it is unchanged.
            this.statementType = this.statementTypeList.Load(value);
            NotifyChange("StatementType");
        }

        #endregion

        /// <summary>
        /// An account is always required. Single needs a number above zero, BeyondDue needs a
        /// closing date, Range needs both dates, and AllDue needs nothing more.
        /// </summary>
        public void Validate()
        {
            if (this.account == null)
                throw new ValidationException(ResAppText.ValueNotBlank(rhAccount.TableName));

            switch (this.StatementMode)
            {
                case StatementPrintMode.Single:
                    if (!(this.StatementNumber.HasValue && (this.StatementNumber.Value > 0)))
                        throw new ValidationException(ResAppText.ParameterInvalid());

                    return;

                case StatementPrintMode.BeyondDue:
                    if (!this.ClosingDate.HasValue)
                        throw new ValidationException(ResAppText.ParameterInvalid());

                    return;

                case StatementPrintMode.Range:
                    if (!(this.StartingDate.HasValue && this.ClosingDate.HasValue))
                        throw new ValidationException(ResAppText.ParameterInvalid());

                    return;
            }
        }
        #region Operation

        public recAccountStatement[] GetStatements()
        {
            // The closing date is required in every mode, because it is part of the selection key.
            if (!this.ClosingDate.HasValue)
                throw new ValidationException(ResAppText.ParameterInvalid());

            // The key is the date as day, abbreviated month and four-digit year, then the delivery
            // method as an integer, then the print count. A null count formats as an empty string,
            // and the month name is the invariant culture's, as aoPrintStatement parses it.
            return (recAccountStatement[])this.BaseSelect(
                this.query, null, null,
                String.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0:dd MMM yyyy}:{1}:{2}",
                    this.ClosingDate.Value,
                    (int)this.deliveryType,
                    this.printCount));
        }

        /// <summary>
        /// Posts no data, only the record's ID encoded as the key; a null record is rejected before
        /// any call.
        /// </summary>
        public void MarkStatement(recAccountStatement rec)
        {
            if (rec == null)
                throw new ArgumentNullException("rec");

            this.BasePost(null, ParamEncoder.EncodeKey(rec.ID), null);
        }

        #endregion

        private IDictionary<lorStatementType> getStatementTypeDictionary()
        {
            return this.CH.Dictionary.StatementTypes;
        }
    }
}
