using System;
using System.Globalization;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.BO
{
	public enum borCustomerViewMode
	{
		Base = 0,
	}

	/// <summary>
	/// Reads the host's customers.
	/// </summary>
	public class aoCustomer : aoBase, IActionGet
	{
		public aoCustomer(ISessionContext ctx) : base(ctx)
		{
		}

		/// <summary>
		/// The customer of the key: an ID or a SyncGuid.
		/// </summary>
		public object Get(string key, string param)
		{
			return doCustomer.Get(this.DefaultScope, ParamEncoder.DecodeKeyIDOrSyncGuid(key));
		}
	}

	/// <summary>
	/// A customer of the host as an account link shows it.
	/// </summary>
	public abstract class borCustomerBase : borBaseRO<dorCustomer>
	{
		protected borCustomerBase(dorCustomer rec)
		{
			this.RecordInit(rec);
		}

		public override int ID { get { return this.REC.ID; } }
		public string AccountNumber { get { return this.REC.AccountNumber; } }
		public string Title { get { return this.REC.Title; } }
		public string FirstName { get { return this.REC.FirstName; } }
		public string LastName { get { return this.REC.LastName; } }
		public string Company { get { return this.REC.Company; } }
		public IContactAddress Address { get { return this.REC.Address; } }
		public int StoreID { get { return this.REC.StoreID; } }
	}

	/// <summary>
	/// A customer row with the key an RMS database links it by.
	/// </summary>
	public class borCustomerList : borCustomerBase
	{
		protected borCustomerList(dorCustomer rec) : base(rec)
		{
		}

		public int AutoID { get { return this.REC.AutoID; } }
	}

	/// <summary>
	/// A customer of the host with its name, custom texts and SyncGuid.
	/// </summary>
	public class borCustomer : borCustomerList
	{
		private borCustomer(dorCustomer rec) : base(rec)
		{
		}

		public IContactName DetailName
		{
			get { return new recContactName { Title = this.REC.Title, First = this.REC.FirstName, Last = this.REC.LastName }; }
		}

		public string FullName { get { return this.DetailName.GetText(); } }
		public string CustomText1 { get { return this.REC.CustomText1; } }
		public string CustomText2 { get { return this.REC.CustomText2; } }
		public string CustomText3 { get { return this.REC.CustomText3; } }
		public string CustomText4 { get { return this.REC.CustomText4; } }
		public string CustomText5 { get { return this.REC.CustomText5; } }
		public Guid SyncGuid { get { return this.REC.SyncGuid; } }

		/// <summary>
		/// The customer of the ID (an int) or SyncGuid (a Guid), or null.
		/// </summary>
		public static borCustomer Get(IBusinessContext ctx, object id, borCustomerViewMode mode)
		{
			dorCustomer rec = (dorCustomer)ctx.Proxy.Get(ctx, typeof(aoCustomer), Convert.ToString(id, CultureInfo.InvariantCulture), null);
			return rec == null ? null : new borCustomer(rec);
		}
	}

	public static class tsCustomer
	{
		/// <summary>
		/// The Customer schema, built on first request and then kept in ctx.TableSchema.
		/// </summary>
		public static rrTable Build(IBusinessContext ctx)
		{
			rrTable table = ctx.TableSchema.Get(rhCustomer.TableName);
			if (table == null)
			{
				table = TableSchema.Blank(rhCustomer.TableName, "AccountNumber");
				ctx.TableSchema.Add(rhCustomer.TableName, table);
			}
			return table;
		}
	}
}
