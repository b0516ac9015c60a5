using System;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// An insurance of a patient of an optical order, with the insurer's name.
	/// </summary>
	[Serializable]
	public class dorOpticalPatientInsurance : dorBase
	{
		private readonly recContactName m_DetailName = new recContactName();

		public int PatientID { get; set; }
		public IContactName DetailName { get { return this.m_DetailName; } }
		public DateTime? BirthDate { get; set; }
		public string PolicyNumber { get; set; }
		public int InsurerID { get; set; }
		public string Insurer { get; set; }
		public string PlanName { get; set; }
	}

	/// <summary>
	/// Data access to the optical module's orders.
	/// </summary>
	public static class doOpticalOrder
	{
		/// <summary>
		/// The insurances of the patients of the order's entries, by patient, then insurer.
		/// </summary>
		public static object Select(SqlDatabaseScope scope, int orderID)
		{
			return new dolRecord<dorOpticalPatientInsurance>
			{
				List = scope.Select<dorOpticalPatientInsurance>("SELECT I.ID, I.PatientID, P.Title, P.First, P.Middle, P.Last, P.Suffix, "
					+ "P.BirthDate, I.PolicyNumber, I.InsurerID, N.Name AS Insurer, I.PlanName FROM RROPT_PatientInsurance I "
					+ "JOIN RROPT_Patient P ON P.ID = I.PatientID LEFT JOIN RROPT_Insurer N ON N.ID = I.InsurerID "
					+ "WHERE I.PatientID IN (SELECT PatientID FROM RROPT_OrderEntry WHERE OrderID = @id) "
					+ "ORDER BY P.First, P.Middle, P.Last, P.ID, N.Name, I.ID", new SqlParamValue("@id", orderID)).ToArray(),
				Pages = 1,
			};
		}

		/// <summary>
		/// The ID of the order of the number, or 0.
		/// </summary>
		public static int GetOrderID(SqlDatabaseScope scope, int number)
		{
			object v = scope.ExecuteScalar("SELECT ID FROM RROPT_Order WHERE OrderNumber = @no", new SqlParamValue("@no", number));
			return v == null ? 0 : Convert.ToInt32(v);
		}
	}
}
