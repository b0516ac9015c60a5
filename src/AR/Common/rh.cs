namespace MELDADEX.AR.Common
{
	// Table and field names of the AR tables, as messages and look-ups name them.

	public static class rhAccount
	{
		public const string TableName = "AR_Account";

		public static class Field
		{
			public const string Number = "Number";
			public const string BillingAccount = "BillingAccount";
			public const string Status = "Status";
			public const string Role = "Role";
			public const string ClosingDate = "ClosingDate";
			public const string CreditLimitCheck = "CreditLimitCheck";
			public const string StatementAddress = "StatementAddress";
		}
	}

	public static class rhAccountLink
	{
		public static class Field
		{
			public const string LinkType = "LinkType";
		}
	}

	public static class rhAccountJournal
	{
		public static class Field
		{
			public const string PostingDate = "PostingDate";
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
