using System;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// What identifies a report to the host's report viewer.
	/// </summary>
	[Serializable]
	public class ReportDescriptor
	{
		public ReportDescriptor(int id, string name)
		{
			this.ID = id;
			this.Name = name;
		}

		public int ID { get; private set; }
		public string Name { get; private set; }
	}

	/// <summary>
	/// A report: Generate fills Dataset (the rows) and Header; GetReport names the report for the
	/// viewer that renders it.
	/// </summary>
	public abstract class roBase
	{
		private rrTableView m_TableView;

		protected roBase(IBusinessContext ctx)
		{
			if (ctx == null) throw new ArgumentNullException("ctx");
			this.Context = (BusinessContext)ctx;
		}

		public BusinessContext Context { get; private set; }

		public abstract int ID { get; }
		public abstract string Title { get; }
		public abstract ReportDescriptor GetReport();
		public abstract object Dataset { get; }
		public abstract object Header { get; }

		/// <summary>
		/// Reads the rows; false when there are none.
		/// </summary>
		public abstract bool Generate();

		protected abstract rrTableView GetTableView();

		/// <summary>
		/// The orders the rows can be sorted in; SortOrder is an index into it.
		/// </summary>
		public virtual string[] SortOrderList { get { return null; } }

		public int SortOrder { get; set; }

		/// <summary>
		/// The view whose query narrows the report's accounts.
		/// </summary>
		public rrTableView TableView
		{
			get
			{
				if (this.m_TableView == null) this.m_TableView = this.GetTableView();
				return this.m_TableView;
			}
		}
	}

	/// <summary>
	/// A report that selects its data through its ao class.
	/// </summary>
	public abstract class roBase<TAo> : roBase where TAo : aoBase
	{
		protected roBase(IBusinessContext ctx) : base(ctx)
		{
		}

		protected object BaseSelect(object query, object rec, string key, string param)
		{
			return this.Context.Proxy.Select(this.Context, typeof(TAo), query, rec, key, param);
		}
	}

	/// <summary>
	/// A row of a report.
	/// </summary>
	[Serializable]
	public abstract class rorBase
	{
		protected string NotNull(string value)
		{
			return value ?? String.Empty;
		}

		protected decimal NotNull(decimal? value)
		{
			return value ?? decimal.Zero;
		}
	}
}
