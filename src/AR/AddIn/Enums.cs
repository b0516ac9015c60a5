namespace MELDADEX.AR.AddIn
{
	/// <summary>
	/// What an account is linked to. Every real link type is above 0: a key holds the negated
	/// type, and 0 there means an exact number match.
	/// </summary>
	public enum AccountLinkType
	{
		None = 0, Unknown = None, Undefined = None,
		Customer = 1,
		Department,
		CategoryOfRV,
		Optical,
		OpticalPatient,
		OpticalDoctor,
		OpticalAppointmentLoc,
		OpticalRecallLoc,
		PatientMsg,
	}

	public enum AccountType
	{
		Undefined = 0,
		Individual = 1,
		Business = 2, Company = Business,
	}

	/// <summary>
	/// Below Closed an account is active.
	/// </summary>
	public enum AccountStatus
	{
		Normal = 0,
		Hold = 1, Blocked = Hold,
		Closed = 4, Inactive = Closed,
	}

	/// <summary>
	/// An account bills itself (and may bill others) or is billed by its billing account.
	/// </summary>
	public enum AccountRole
	{
		Individual = 0, Parent = Individual, Biller = Individual,
		Child = 1, Subordinate = Child,
	}

	public enum AccountCreditLimitCheck
	{
		None = 0,
		Account,
		Customer,
	}

	public enum AccountApplicationMethod
	{
		App = 0,
		Apply,
		Manual,
	}

	/// <summary>
	/// The kinds of item the host sells.
	/// </summary>
	public enum ItemTypeEnum
	{
		Standard = 0,
		Matrix,
		Kit,
		NonInventory,
		Serialized,
		Voucher,
	}
}
