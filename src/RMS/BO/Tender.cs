/*
 * Serves the host's tenders to a lookup: aoTender runs the tender query, loTender loads each row
 * it returns into both an ID-keyed table and an ordered list, and lorTender exposes one tender row
 * through the common lookup members.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.BO
{
	/// <summary>
	/// Reads the host's tenders.
	/// </summary>
	public class aoTender : aoBase, IActionSelect
	{
		public aoTender(ISessionContext ctx) : base(ctx)
		{
		}

		public object Select(object query, object rec, string key, string param)
		{
			return doTender.GetList(this.DefaultScope, (rrTableQuery)query);
		}
	}

	/// <summary>
	/// Lookup of the host's tenders.
	/// </summary>
	public class loTender : loBase<lorTender, aoTender>
	{
		public loTender(IBusinessContext ctx) : base(ctx)
		{
		}

		public override void Load()
		{
			base.Load();
			// Each row is added to both HT and LS, so lookups by ID and listings in query order
			// see the same records.
			dolRecord<dorTender> dol = this.BaseSelect();
			foreach (dorTender dor in dol.List)
			{
				lorTender rec = new lorTender(dor);
				this.HT.Add(rec.ID, rec);
				this.LS.Add(rec);
			}
		}

		protected override lorTender CreateRec(int id, string code)
		{
			// A record built only from an ID and code is marked inactive unless the ID is 0; for
			// example ID 0 gives an active record and ID 5 an inactive one.
			return new lorTender(new dorTender { ID = id, Code = code, Inactive = id != 0 });
		}
	}

	public class lorTender : lorBase
	{
		private readonly dorTender m_Tender;

		internal lorTender(dorTender dor)
		{
			this.m_Tender = dor;
		}

		public override int ID { get { return this.m_Tender.ID; } }
		public override string Code { get { return this.m_Tender.Code; } }
		/// <summary>
		/// The lookup's Name is taken from the tender's Description.
		/// </summary>
		public override string Name { get { return this.m_Tender.Description; } }
		public override bool Inactive { get { return this.m_Tender.Inactive; } }
		/// <summary>The tender's kind (ETenderType).</summary>
		public int Type { get { return this.m_Tender.Type; } }
	}

	/// <summary>
	/// An item of the host, as a setting refers to it.
	/// </summary>
	public interface borItemBase
	{
		int ID { get; }
		string ItemLookupCode { get; }
		string Description { get; }
	}
}
