using System;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// A named value for a statement: a parameter ("@b0") or a column ("BillingAccount").
	/// </summary>
	[Serializable]
	public class SqlParamValue
	{
		public SqlParamValue(string name, object value)
		{
			this.Name = name;
			this.Value = value;
		}

		public string Name { get; private set; }
		public object Value { get; private set; }

		/// <summary>
		/// The value as the database takes it: enums as numbers, Guids as text, null as DBNull.
		/// </summary>
		public object DbValue
		{
			get
			{
				object v = this.Value;
				if (v == null) return DBNull.Value;
				if (v is Enum) return Convert.ToInt64(v);
				if (v is Guid) return v.ToString();
				return v;
			}
		}
	}
}
