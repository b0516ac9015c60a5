/*
 * Static classes hold the table and field names of the AR tables and of the host tables the add-in
 * uses, as string constants. Small helpers turn enum values into shown names, option lists, report
 * descriptors and access tokens. Option lists come from OptionText.Of over the DB enums, and
 * report titles and tokens come from ResArText. The members hold no instance state.
 */
namespace MELDADEX.AR.Common
{
	// Table and field names of the AR tables, as messages and look-ups name them.

	public static class rhAccount
	{
		public const string TableName = "AR_Account";

		public static class Option
		{
			public static class Value
			{
				/// <summary>The name an account type shows.</summary>
				public static string Type(MELDADEX.AR.AddIn.AccountType type)
				{
					// ToString gives the member's name, or the number as text when the value is no
					// defined AccountType member.
					return type.ToString();
				}

				/// <summary>The name an account status shows.</summary>
				public static string Status(MELDADEX.AR.AddIn.AccountStatus status)
				{
					// Works the same as Type: the member name, or the number as text for an
					// undefined status.
					return status.ToString();
				}
			}
		}

		public static class Field
		{
			public const string Number = "Number";
			public const string BillingAccount = "BillingAccount";
			public const string Status = "Status";
			public const string Role = "Role";
			/// <summary>
			/// Names the column that doAccount.ClosePeriod sets and that CheckClosingDate compares
			/// with LastActivity.
			/// </summary>
			public const string ClosingDate = "ClosingDate";
			public const string CreditLimitCheck = "CreditLimitCheck";
			public const string StatementAddress = "StatementAddress";
		}
	}

	public static class rhAccountJournal
	{
		public const string TableName = "AccountJournal";

		public static class Field
		{
			public const string PostingDate = "PostingDate";
			public const string Amount = "Amount";
			public const string AmountToApply = "AmountToApply";
			public const string ApplicationDate = "ApplicationDate";
			public const string Balance = "Balance";
			public const string LinkID = "LinkID";
			public const string UnapplyEntryID = "UnapplyEntryID";
			public const string UndoReasonID = "UndoReasonID";
		}
	}

	public static class rhAccountLedger
	{
		/// <summary>
		/// doAccount's queries sum BalanceACY of this table to get the account balances.
		/// </summary>
		public const string TableName = "AR_LedgerEntry";

		/// <summary>Option lists (see OptionText); blank adds an empty first entry.</summary>
		public static class Option
		{
			public static string DocumentType(bool blank) { return MELDADEX.APP.Common.OptionText.Of<MELDADEX.AR.DB.AccountDocumentType>(blank); }
			public static string LedgerType(bool blank) { return MELDADEX.APP.Common.OptionText.Of<MELDADEX.AR.DB.AccountLedgerType>(blank); }
		}

		public static class Field
		{
			/// <summary>
			/// The account billed for the entry; doAccount sums entries by this column for Balance.
			/// </summary>
			public const string AccountID = "AccountID";
			/// <summary>
			/// The account the entry was posted for as a customer; summing by this column gives
			/// CustomerBalance, whoever is billed.
			/// </summary>
			public const string CustomerID = "CustomerID";
			public const string Amount = "Amount";
			public const string Balance = "Balance";
			public const string PostingDate = "PostingDate";
		}
	}

	public static class rhAccountLedgerDetail
	{
		public const string TableName = "AR_LedgerDetail";

		public static class Option
		{
			public static string DetailType(bool blank) { return MELDADEX.APP.Common.OptionText.Of<MELDADEX.AR.DB.AccountLedgerDetailType>(blank); }
		}
	}

	/// <summary>
	/// The reports of the add-in, by ID.
	/// </summary>
	public static class ResArReport
	{
		/// <summary>
		/// Each call builds a new descriptor whose title ResArText reads in the current UI culture,
		/// falling back to the key itself when no text exists.
		/// </summary>
		public static MELDADEX.APP.BO.ReportDescriptor Get(int reportId)
		{
			switch (reportId)
			{
				case MELDADEX.RMS.AR.BO.roCustomerStatement.REPORT_ID: return new MELDADEX.APP.BO.ReportDescriptor(reportId, ResArText.Text("REP_CUSTSTATEMENT"));
				case MELDADEX.RMS.AR.BO.roAccountBalance.REPORT_ID: return new MELDADEX.APP.BO.ReportDescriptor(reportId, ResArText.Text("REP_ACCBALANCE"));
				case MELDADEX.RMS.AR.BO.roAccountAging.REPORT_ID: return new MELDADEX.APP.BO.ReportDescriptor(reportId, ResArText.Text("REP_ACCAGING"));
			}
			// Any ID other than the three known reports ends here, so callers must check for null
			// before using the descriptor.
			return null;
		}
	}

	public static class rhRmsCustImport
	{
		public static class Field
		{
			public const string PostingDate = "PostingDate";
		}
	}

	public static class rhReasonCode
	{
		public const string TableName = "AR_ReasonCode";
	}

	public static class rhAccountLink
	{
		/// <summary>
		/// doAccountLink stores LinkID as text, so an int and a Guid link ID both compare as
		/// strings.
		/// </summary>
		public const string TableName = "AR_AccountLink";

		public static class Field
		{
			public const string LinkType = "LinkType";
		}

		public static class Option
		{
			public static class Value
			{
				/// <summary>The name a link type shows.</summary>
				public static string LinkType(MELDADEX.AR.AddIn.AccountLinkType type)
				{
					// Like the account names, an undefined link type shows as its number.
					return type.ToString();
				}
			}
		}
	}

	/// <summary>
	/// Access tokens of the AR transactions.
	/// </summary>
	public static class arArTransaction
	{
		/// <summary>
		/// The token of an AR transaction that needs the right.
		/// </summary>
		public static object Get(string right)
		{
			// ResArText formats right into the TOKEN_TRANSACTION text. If that text is missing,
			// the key comes back unchanged and right does not appear in it.
			return ResArText.Text("TOKEN_TRANSACTION", right);
		}
	}

	public static class rhAccountGroup
	{
		public const string TableName = "AR_AccountGroup";
	}

	public static class rhAccountManager
	{
		public const string TableName = "AR_AccountManager";
	}

	public static class rhPaymentTerms
	{
		public const string TableName = "AR_PaymentTerms";

		public static class Field
		{
			public const string GracePeriod = "GracePeriod";
			public const string MinimumPayment = "MinimumPayment";
		}
	}

	public static class rhFinanceCharge
	{
		public const string TableName = "AR_FinanceCharge";

		public static class Field
		{
			public const string MinimumCharge = "MinimumCharge";
			public const string AnnualInterestRate = "AnnualInterestRate";
		}
	}

	public static class rhStatementType
	{
		public const string TableName = "AR_StatementType";

		public static class Field
		{
			public const string DataSet = "DataSet";
		}
	}

	// Table and field names of the host's tables that the add-in reads and writes.

	public static class rhCategory
	{
		public const string TableName = "Category";

		public static class Field
		{
			/// <summary>
			/// tsCategoryBase builds the Category list schema on this table name and this field.
			/// </summary>
			public const string Name = "Name";
		}
	}

	public static class rhDepartment
	{
		public const string TableName = "Department";

		public static class Field
		{
			public const string Name = "Name";
		}
	}
}
