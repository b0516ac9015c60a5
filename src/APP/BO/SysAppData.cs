using System;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// Reads and writes the settings table. The key is the settings code.
	/// </summary>
	public class aoSysAppData : aoBase, IActionGet, IActionSelect, IActionPost
	{
		public aoSysAppData(ISessionContext ctx) : base(ctx)
		{
		}

		/// <summary>
		/// The code's record number 0, or null.
		/// </summary>
		public object Get(string key, string param)
		{
			return doSysAppData.Get(this.DefaultScope, ParamEncoder.DecodeKey(key));
		}

		/// <summary>
		/// All records of the code, in number order.
		/// </summary>
		public object Select(object query, object rec, string key, string param)
		{
			return doSysAppData.List(this.DefaultScope, ParamEncoder.DecodeKey(key));
		}

		/// <summary>
		/// One record is written in place of the record of its number; a set of records replaces
		/// all records of the code.
		/// </summary>
		public object Post(object rec, string key, string param)
		{
			if (rec == null) throw new ArgumentNullException("record");
			int code = ParamEncoder.DecodeKey(key);
			using (SqlDatabaseScope scope = this.BeginTran())
			{
				recSysAppData[] set = rec as recSysAppData[];
				if (set != null) doSysAppData.Replace(scope, code, set);
				else doSysAppData.Upsert(scope, code, (recSysAppData)rec);
				scope.Commit();
			}
			return rec;
		}
	}

	/// <summary>
	/// Reads settings records.
	/// </summary>
	public class boSysAppData : boBaseObject<aoSysAppData>
	{
		public boSysAppData(IBusinessContext ctx) : base(ctx)
		{
		}

		/// <summary>
		/// The record of the settings code, or null.
		/// </summary>
		public recSysAppData Get(int key)
		{
			return (recSysAppData)this.BaseGet(ParamEncoder.EncodeKey(key));
		}
	}

	/// <summary>
	/// The number series of the application.
	/// </summary>
	public class aoNumberSeries : aoBase, IActionSelect
	{
		public aoNumberSeries(ISessionContext ctx) : base(ctx)
		{
		}

		public object Select(object query, object rec, string key, string param)
		{
			return doNumberSeries.GetList(this.DefaultScope, (rrTableQuery)query);
		}
	}

	public class loNumberSeries : loBase<lorNumberSeries, aoNumberSeries>
	{
		public loNumberSeries(IBusinessContext ctx) : base(ctx)
		{
		}

		public override void Load()
		{
			base.Load();
			dolRecord<dorNumberSeries> dol = this.BaseSelect();
			foreach (dorNumberSeries dor in dol.List)
			{
				lorNumberSeries rec = new lorNumberSeries(dor);
				this.HT.Add(rec.ID, rec);
				this.LS.Add(rec);
			}
		}

		protected override lorNumberSeries CreateRec(int id, string code)
		{
			return new lorNumberSeries(new dorNumberSeries { ID = id, Code = code, Inactive = id != 0 });
		}
	}

	public class lorNumberSeries : lorBase
	{
		private readonly dorNumberSeries m_Series;

		internal lorNumberSeries(dorNumberSeries dor)
		{
			this.m_Series = dor;
		}

		public override int ID { get { return this.m_Series.ID; } }
		public override string Code { get { return this.m_Series.Code; } }
		public override string Name { get { return this.m_Series.Name; } }
		public override bool Inactive { get { return this.m_Series.Inactive; } }
	}

	public class lomNumberSeries : lomBase<lorNumberSeries>
	{
		public lomNumberSeries(DictionaryResolver<lorNumberSeries> dic) : base(dic)
		{
		}

		/// <summary>
		/// 0 gives null; any other ID must be a valid series.
		/// </summary>
		public lorNumberSeries Resolve(int value)
		{
			lorNumberSeries rec = null;
			if (value != 0)
			{
				rec = this.Dictionary[value];
				if (rec == null || !rec.IsValid) throw new Core.ValidationException(Common.ResAppText.ValueInvalid("NumberSeries", Common.rhSysRecord.Field.ID, value));
			}
			return rec;
		}

		/// <summary>
		/// A blank code gives null; any other code must be a valid series.
		/// </summary>
		public lorNumberSeries Resolve(string value)
		{
			lorNumberSeries rec = null;
			if (!String.IsNullOrEmpty(value))
			{
				rec = this.Dictionary[value];
				if (rec == null || !rec.IsValid) throw new Core.ValidationException(Common.ResAppText.ValueInvalid("NumberSeries", Common.rhSysLookup.Field.Code, value));
			}
			return rec;
		}
	}
}
