using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Lookup selector for 'ReasonCode' items.
	/// </summary>
	[Number(101101003)]
	public class loReasonCode : loBase<lorReasonCode, aoReasonCode>
	{
		#region public loReasonCode(...) - Constructor

		public loReasonCode(IBusinessContext ctx)
			: base(ctx)
		{
		}

		#endregion

		#region public void Load() - Load

		/// <summary>
		/// The base load runs first, then each row is added to both the hashtable (keyed by ID) and
		/// the list.
		/// </summary>
		public override void Load()
		{
			// base first
			base.Load();

			// obtain the collection of doReasonCode objects from
            // a terse sql statement selection
			dolRecord<dorReasonCode> set = (dolRecord<dorReasonCode>)this.BaseSelect(null, null);

			// populate the list of lorReasonCode objects
			if (set == null || set.List == null) return;
			// A null set or a null list leaves the lookup empty and does not throw.
			for (int i = 0; i < set.List.Length; i++)
			{
				// create the internal pseudo object
				lorReasonCode rec = new lorReasonCode(this, set.List[i]);

				// add the object to the hashtable & the list
				base.HT.Add(rec.ID, rec);
				base.LS.Add(rec);
			}
		}

		#endregion

		#region protected override ... CreateRec(...)

		/// <summary>
		/// Only id and code are set here, so Name and Type keep the dorReasonCode defaults.
		/// </summary>
		protected override lorReasonCode CreateRec(int id, string code)
		{
			return new lorReasonCode(this, id, code);
		}

		#endregion

		#region public lorReasonCode[] Select(...)

		/// <summary>
		/// Implemented here because we need to filter by the reason code TYPE.
		/// </summary>
		/// <param name="type">Type of action that will be taken</param>
		/// <returns>Set of lorReasonCode items</returns>
		public lorReasonCode[] Select(ReasonCodeTypeEnum type)
		{
			List<lorReasonCode> list = new List<lorReasonCode>();
			// Walks the whole cached list on every call, and the results keep the list's order.
			foreach (lorReasonCode rec in base.LS)
			{
				// Items that are not valid are never returned.
				if (rec.IsValid == false) continue;
				// A Blank-typed code matches every requested type. For example, asking for any
				// type returns the Blank codes plus the codes of that type.
				if (rec.Type != ReasonCodeTypeEnum.Blank && rec.Type != type) continue;
				list.Add(rec);
			}
			return list.ToArray();
		}

		#endregion
	}

	/// <summary>
	/// Represents a pseudo business object for 'Lookup-ReasonCode' access.
	/// </summary>
	public class lorReasonCode : lorBase
	{
		#region Constructors

		internal lorReasonCode(loReasonCode parent, int id, string code)
		{
			if (parent == null) throw new ArgumentNullException("parent");
			this.parentLookup = parent;

			// create the row
			this.rec = new dorReasonCode();
			rec.ID = id;
			rec.Code = code;
			rec.Inactive = (id != 0);
		}

		internal lorReasonCode(loReasonCode parent, dorReasonCode dor)
		{
			if (parent == null) throw new ArgumentNullException("parent");
			// A row is always required here, so every property getter can read rec without a null
			// check.
			if (dor == null) throw new ArgumentNullException("record");
			this.parentLookup = parent;
			this.rec = dor;
		}

		private loReasonCode parentLookup;
		private dorReasonCode rec;

		#endregion

		#region RO Fields - Id, Name, Inactive, ...

		#region ID - Integer

		public override int ID
		{
			get { return this.rec.ID; }
		}

		#endregion
		#region Code - String

		public override string Code
		{
			get { return this.rec.Code; }
		}

		#endregion
		#region Name - String

		public override string Name
		{
			get { return this.rec.Name; }
		}

		#endregion
		#region Inactive - Boolean

		public override bool Inactive
		{
			get { return this.rec.Inactive; }
		}

		#endregion
		#region Type - ReasonCodeTypeEnum

		internal ReasonCodeTypeEnum Type
		{
			get { return this.rec.Type; }
		}

		#endregion

		#endregion
	}
}
