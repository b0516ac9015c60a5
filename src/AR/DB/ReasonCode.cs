using System;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// What a reason code is for; a Blank (None) code serves every type.
	/// </summary>
	public enum ReasonCodeTypeEnum
	{
		None = 0, Blank = None,
		Hold,
		Adjustment,
		Application,
		Undo,
		Unapply,
	}

	/// <summary>
	/// A row of AR_ReasonCode.
	/// </summary>
	[Serializable]
	public class dorReasonCode : dorBase
	{
		public string Code { get; set; }
		public string ExtCode { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		public ReasonCodeTypeEnum Type { get; set; }
	}

	/// <summary>
	/// Data access to AR_ReasonCode.
	/// </summary>
	public class doReasonCode
	{
		private const string Table = "AR_ReasonCode";

		/// <summary>
		/// The codes in the query's order (by Code unless it sorts otherwise); key 0 means all, any
		/// other key the code of that ID.
		/// </summary>
		public object GetList(SqlDatabaseScope scope, rrTableQuery query, int key, string param)
		{
			return scope.SelectList<dorReasonCode>("SELECT * FROM AR_ReasonCode WHERE @key = 0 OR ID = @key", query,
				new SqlParamValue("@key", key));
		}

		public dorReasonCode Get(SqlDatabaseScope scope, int id)
		{
			return scope.SelectOne<dorReasonCode>("SELECT * FROM AR_ReasonCode WHERE ID = @ID", new SqlParamValue("@ID", id));
		}

		public void Update(SqlDatabaseScope scope, dorReasonCode dor)
		{
			scope.Save(Table, dor, "Code", "ExtCode", "Name", "Inactive", "Type");
		}

		public void Delete(SqlDatabaseScope scope, dorReasonCode dor)
		{
			scope.Delete(Table, dor.ID);
		}
	}
}
