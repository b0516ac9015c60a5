using System;
using System.Collections.Generic;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// The schema of a table as the lists use it: its name and its key (sort) column.
	/// </summary>
	[Serializable]
	public class rrTable
	{
		public rrTable(string name, string keyField)
		{
			this.Name = name;
			this.KeyField = keyField;
		}

		public string Name { get; private set; }
		public string KeyField { get; private set; }
	}

	public static class TableSchema
	{
		/// <summary>
		/// A table with no more than its name and key column.
		/// </summary>
		public static rrTable Blank(string table, string keyField = null)
		{
			return new rrTable(table, keyField);
		}
	}

	public enum rrFilterComparisionOperator
	{
		Equal,
		IsNull,
	}

	/// <summary>
	/// One condition of a query in the form the data layer turns into SQL.
	/// </summary>
	[Serializable]
	public class rrFilterConditionSql
	{
		public rrFilterConditionSql(string field, rrFilterComparisionOperator op, object value, bool logicalNot = false)
		{
			this.Field = field;
			this.Operator = op;
			this.Value = value;
			this.LogicalNot = logicalNot;
		}

		public string Field { get; private set; }
		public rrFilterComparisionOperator Operator { get; private set; }
		public object Value { get; private set; }
		public bool LogicalNot { get; private set; }
	}

	/// <summary>
	/// A condition being built on a view.
	/// </summary>
	public class rrFilterCondition
	{
		internal rrFilterCondition(string field, rrFilterComparisionOperator op, object value)
		{
			this.Field = field;
			this.Operator = op;
			this.Value = value;
		}

		public string Field { get; private set; }
		public rrFilterComparisionOperator Operator { get; set; }
		public object Value { get; set; }
		public bool LogicalNot { get; set; }
	}

	public class rrFilterConditions
	{
		private readonly List<rrFilterCondition> m_List = new List<rrFilterCondition>();

		public rrFilterCondition AddFilter(string field, rrFilterComparisionOperator op, object value)
		{
			rrFilterCondition c = new rrFilterCondition(field, op, value);
			this.m_List.Add(c);
			return c;
		}

		public rrFilterCondition AddFilter(string field)
		{
			return this.AddFilter(field, rrFilterComparisionOperator.Equal, null);
		}

		internal rrFilterConditionSql[] ToSql()
		{
			return this.m_List.ConvertAll(c => new rrFilterConditionSql(c.Field, c.Operator, c.Value, c.LogicalNot)).ToArray();
		}
	}

	[Serializable]
	public class rrQueryOrderEntry
	{
		public rrQueryOrderEntry(string field)
		{
			this.Field = field;
		}

		public string Field { get; private set; }
	}

	/// <summary>
	/// What a list asks of its table: filters, sort order and page.
	/// </summary>
	[Serializable]
	public class rrTableQuery
	{
		public rrTableQuery(rrTable table)
		{
			this.Table = table;
		}

		public rrTable Table { get; private set; }
		/// <summary>The list's own key (e.g. the encoded owner ID).</summary>
		public string BaseFilter { get; set; }
		/// <summary>Equality filters written "Field:value", e.g. "StoreID:1".</summary>
		public string Parameter { get; set; }
		public rrFilterConditionSql[] SystFilters { get; set; }
		public rrQueryOrderEntry[] SortOrder { get; set; }
		/// <summary>Rows per page; 0 gives all rows on one page.</summary>
		public int PageSize { get; set; }
		public int Page { get; set; }
	}

	/// <summary>
	/// A list's view of its table; its Query goes to the data layer.
	/// </summary>
	public class rrTableView
	{
		public rrTableView(rrTable table)
		{
			this.Table = table;
			this.Query = new rrTableQuery(table);
		}

		public rrTable Table { get; private set; }
		public rrTableQuery Query { get; private set; }
		public string BaseFilter { get; set; }

		public void ApplySortOrder(params rrQueryOrderEntry[] entries)
		{
			this.Query.SortOrder = entries;
		}

		public rrFilterConditions CreateFilters()
		{
			return new rrFilterConditions();
		}

		public void CopySystemFilters(rrFilterConditions filters)
		{
			this.Query.SystFilters = filters.ToSql();
		}
	}
}
