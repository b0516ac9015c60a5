namespace MELDADEX.AR.AddIn
{
	/// <summary>
	/// A category of the host as its records hand it out, read only.
	/// </summary>
	public interface ICategoryRecord
	{
		int ID { get; }
		int HQID { get; }
		int DepartmentID { get; }
		string Name { get; }
		string Code { get; }
	}

	/// <summary>
	/// A department of the host as its records hand it out, read only.
	/// </summary>
	public interface IDepartmentRecord
	{
		int ID { get; }
		int HQID { get; }
		string Name { get; }
		string Code { get; }
	}

	/// <summary>
	/// An item of the host as its records hand it out, read only.
	/// </summary>
	public interface IItemRecord
	{
		int ID { get; }
		ItemTypeEnum ItemType { get; }
		string ItemLookupCode { get; }
		string Description { get; }
		bool Inactive { get; }
		decimal Quantity { get; }
		decimal Price { get; }
	}
}
