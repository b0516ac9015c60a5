using System;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// Kinds of access a business object is asked for. Callers name one kind in several ways;
	/// those names share one value, so every caller means the same kind.
	/// </summary>
	public enum AccessTokenType
	{
		/// <summary>Browse a list or view a record.</summary>
		View = 1, List = View, Browse = View, ScanAccess = View,
		/// <summary>Read one record in full.</summary>
		Read = 2, ViewAccess = Read,
		/// <summary>Create a record.</summary>
		New = 3, Add = New, Create = New,
		/// <summary>Change and save a record.</summary>
		Edit = 4, Change = Edit, Update = Edit, EditAccess = Edit,
		/// <summary>Delete a record.</summary>
		Delete = 5, Del = Delete, DeleteAccess = Delete,
		/// <summary>Print.</summary>
		Print = 6,
	}

	/// <summary>
	/// Where a context runs; the ao classes reset cached lookups by it.
	/// </summary>
	public enum ContextTypeEnum
	{
		Generic = 0,
		Session,
		Server,
		Maintenance,
	}
}
