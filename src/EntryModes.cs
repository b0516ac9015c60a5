using System;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;


namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Specifies the view mode for boFinanceChargeEntry
	/// </summary>
	public enum borFinanceChargeViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose. 
		/// </summary>
		Full = 1
	}


	/// <summary>
	/// Specifies the edit mode for boFinanceChargeEntry
	/// </summary>
	public enum borFinanceChargeEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode for boPaymentTermEntry
	/// </summary>
	public enum borPaymentTermViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode for boPaymentTermEntry
	/// </summary>
	public enum borPaymentTermEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode for boStatementTypeEntry
	/// </summary>
	public enum borStatementTypeViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose. 
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode for boStatementTypeEntry
	/// </summary>
	public enum borStatementTypeEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode for boReasonCodeEntry
	/// </summary>
	public enum borReasonCodeViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose. 
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode for boReasonCodeEntry
	/// </summary>
	public enum borReasonCodeEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode to entry.
	/// </summary>
	public enum borCategoryViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose. 
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode to entry.
	/// </summary>
	public enum borCategoryEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode to entry.
	/// </summary>
	public enum borDepartmentViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose. 
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode to entry.
	/// </summary>
	public enum borDepartmentEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode to entry.
	/// </summary>
	public enum borItemViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose. 
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode to entry.
	/// </summary>
	public enum borItemEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the view mode to entry.
	/// </summary>
	public enum borAccountTypeViewMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose. 
		/// </summary>
		Full = 1
	}

	/// <summary>
	/// Specifies the edit mode to entry.
	/// </summary>
	public enum borAccountTypeEditMode
	{
		/// <summary>
		/// Object representation uses the minimum amount of memory. Object is 
		/// correct for select purpose only. 
		/// </summary>
		Base = 0,
		/// <summary>
		/// Object representation uses more memory. Object is correct for any purpose.
		/// </summary>
		Full = 1
	}
}
