using System;

using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;

using MELDADEX.AR.AddIn;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// aoAccount - Layer 3 - Application Service
	/// </summary>
	/// <remarks>
	/// Encapsulation of application logic applicable to the Accounts entity.
	/// </remarks>
	public class aoAccount :
		aoBase, // Layer Supertype
		IActionSelect, IActionGet, IActionPost // Service contact
	{
		#region " CONSTRUCTOR ..."

		/// <summary>
		/// Constructor
		/// </summary>
		public aoAccount(ISessionContext ctx)
			: base(ctx)
		{
		}

		#endregion

		#region " Service operations (CRUD)"

		/// <summary>
		/// Select
		/// </summary>
		/// <param name="query"></param>
		/// <param name="rec"></param>
		/// <param name="key"></param>
		/// <param name="param"></param>
		public object Select(object query, object rec, string key, string param)
		{
			return doAccountList.Get(DefaultScope, (rrTableQuery)query, ParamEncoder.DecodeKey(key), param);
		}

		/// <summary>
		/// Get
		/// </summary>
		/// <param name="key"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public object Get(string key, string param)
		{
			int id;
			string no;
			// A null result means the key carries the ID itself. Zero matches Number exactly, a
			// positive value matches it loosely, and a negative value is the negated
			// AccountLinkType (e.g. -2 gives link type 2) used to resolve the ID through an
			// account link.
			int? keyKind = ParamEncoder.EvaluateKey(key, out no);

			if (keyKind == null)
				id = ParamEncoder.DecodeKey(no);
			else if (keyKind == 0)
				id = DefaultScope.FindRecordKeyExact("AR_Account", "ID", no, "Number");
			else if (keyKind > 0)
				id = DefaultScope.FindRecordKeyLoose("AR_Account", "ID", no, "Number");
			else
				id = DataAccess<doAccountLink>().GetID(DefaultScope, (dynamic)ParamEncoder.DecodeKeyIDOrSyncGuid(no),
					ConvertExt.ObjectToEnum<AccountLinkType>(-keyKind));

			// Zero means no match, so the account is not loaded.
			if (id == 0) return null;

			dorAccount rec = DataAccess<doAccount>().Get(DefaultScope, id);
			if (rec == null) return null;

			//return the aggregate view
			doaAccount doa = new doaAccount(rec);

			//calculate balance due
			if (!string.IsNullOrEmpty(param) && param.Contains("F"))
				rec.BalanceDue = DataAccess<doAccount>()
					.CalcBalanceDue(DefaultScope, rec.ID, DateTime.MinValue, DateTime.Today, true);

			return doa;
		}

		/// <summary>
		/// Post
		/// </summary>
		/// <param name="rec"></param>
		/// <param name="key"></param>
		/// <param name="param"></param>
		public object Post(object rec, string key, string param)
		{
			//validate arguments
			if (rec == null) throw new ArgumentNullException("record");

			// Stays null on the delete path, so only a create returns the aggregate.
			doaAccount result = null;
			// An empty key means create; any other key means delete, which needs rec to be a
			// dorAccountBase. Commit is reached only if neither step throws.
			using (SqlDatabaseScope db = BeginTran())
			{
				//create/delete
				if (String.IsNullOrEmpty(key))
					result = Create(db, (doaAccount)rec); //create
				else
					Delete(db, (dorAccountBase)rec); //delete

				//COMMIT
				db.Commit();
			}

			return result;
		}

		#endregion

		#region " Private (CREATE) ..."

		/// <summary>
		/// Also used for records that are not Added. Param flags 1-3 choose which checks run.
		/// </summary>
		internal doaAccount Create(SqlDatabaseScope db, doaAccount doa)
		{
			if (doa == null || doa.REC == null)
				throw new ArgumentNullException("record");

			boAccount bo = new boAccount(Context);
			dorAccount rec = doa.REC;

			//set values according protocol
			bool isNumberRequired = (rec.RecState == DataRecState.Added && String.IsNullOrEmpty(rec.Number));
			// A number is generated only for added records with a blank Number. A nonzero group
			// series replaces the default series. If both series are zero the number stays blank
			// and is rejected.
			if (isNumberRequired)
			{
				int series = bo.CH.Settings.Account.NumberSeries;
				if (rec.GroupID != 0) //apply series specified by group
				{
					lorAccountGroup group = bo.CH.Dictionary.AccountGroups[rec.GroupID];
					if (group != null && group.NumberSeries != 0)
						series = group.NumberSeries;
				}

				//exec code generator
				if (series != 0)
					rec.Number = db.GetNextNumber(series);

				//validate protocol
				if (String.IsNullOrEmpty(rec.Number))
					throw new ValidationException(ResAppText.ValueNotBlank(rhAccount.Field.Number));

				// Flag 1 makes the generated number go through the uniqueness test below.
				rec.SetParam(1);
			}

			//(1) Number != Unique
			if (rec.GetParam(1))
				db.TestUniqueCode("AR_Account", "Number", rhAccount.Field.Number, rec.Number, rec.ID);

			//(2) BillingAccount: Account is billed
			if (rec.GetParam(2) && rec.BillingAccount != 0)
			{
				//exists?
				borAccount billing = bo.Get(rec.BillingAccount, borAccountViewMode.Base);
				// The billing account must exist, must not be inactive, must not be billed itself
				// and must share the currency.
				if (billing == null) throw new ValidationException
					(ResAppText.ValueInvalid(rhAccount.Field.BillingAccount, rhSysRecord.Field.ID, rec.BillingAccount));

				//Not INACTIVE status?
				if (billing.Status == AccountStatus.Inactive) throw new ValidationException
					(ResAppText.ValueMustNot(rhAccount.Field.Status, billing.Status, rhAccount.TableName, rhAccount.Field.Number, billing.Number));

				//Account doesn't act like a biller?
				else if (billing.BillingAccount != 0) throw new ValidationException
					(ResAppText.ValueMust(rhAccount.Field.Role, AccountRole.Biller, rhAccount.TableName, rhAccount.Field.Number, billing.Number));

				//Currency mismatch?
				else if (billing.CurrencyID != rec.CurrencyID) throw new ValidationException
					(ResAppText.ValueInvalid(rhAccount.TableName, rhAccount.Field.Number, billing.Number,
						ResArText.Text("VAL_ACCOUNT_CURRENCY")));

				// Only for existing records: an account cannot bill itself, and an account that
				// already bills others cannot be billed.
				if (rec.RecState != DataRecState.Added)
				{
					//Self-reference?
					if (billing.ID == rec.ID) throw new ValidationException
						(ResAppText.ValueInvalid(rhAccount.Field.BillingAccount, rhAccount.Field.Number, billing.Number,
							ResArText.Text("VAL_ACCOUNT_SREF")));

					//Another biller exists?
					if (db.CheckRecordExists("AR_Account", new SqlParamValue("BillingAccount", rec.ID)))
						throw new ValidationException
							(ResAppText.ValueMust(rhAccount.Field.Role, AccountRole.Biller, rhAccount.TableName,
								rhAccount.Field.Number, rec.Number, ResArText.Text("VAL_ACCOUNT_LINK")));
				}
			}

			//(3) STATUS: Cancelled or Deactivated
			if ((rec.GetParam(3) && rec.Status == AccountStatus.Inactive)
				|| (rec.GetParam(2) && rec.BillingAccount != 0))
			{
				//Open entries exists?
				if (doAccount.CheckOpenEntries(db, rec.ID))
					throw new ValidationException(ResArText.Text("ERR_ACCOUNT_STATUS", rec.Number)
						+ " " + ResArText.Text("ERR_ACCOUNT_REASON0"));

				//LAST closing date must be VERIFIED
				else if (doAccount.CheckClosingDate(db, rec.ID))
					throw new ValidationException(ResArText.Text("ERR_ACCOUNT_STATUS", rec.Number)
						+ " " + ResArText.Text("ERR_ACCOUNT_REASON1"));
			}

			// Also refused before writing: deactivating, or attaching a billing account, while
			// open entries or an unverified last closing remain.
			DataAccess<doAccount>().Update(db, doa);

			return doa;
		}

		/// <summary>
		/// Delete
		/// </summary>
		private void Delete(SqlDatabaseScope db, dorAccountBase rec)
		{
			//VALIDATE ASSOCIATION:

			//* not used as BILING ACCOUNT?
			var isFree = db.CheckTableRelation("AR_Account", null, rec.ID, "BillingAccount");
			// Accounts used as a billing account are checked before open entries and closings.
			if (!isFree) Helper.ErrorTableRelation(rhAccount.TableName, rec.Number, rhAccount.TableName);

			//ANALYSE VIABILITY:
			//1) Open entries exists?
			if (doAccount.CheckOpenEntries(db, rec.ID))
				throw new ValidationException(ResArText.Text("ERR_ACCOUNT_DELETE", rec.Number)
					+ " " + ResArText.Text("ERR_ACCOUNT_REASON0"));

			//2) LAST closing date must be VERIFIED
			else if (doAccount.CheckClosingDate(db, rec.ID))
				throw new ValidationException(ResArText.Text("ERR_ACCOUNT_DELETE", rec.Number)
					+ " " + ResArText.Text("ERR_ACCOUNT_REASON1"));

			//ULTIMATE!
			DataAccess<doAccount>().Delete(db, rec);
		}

		#endregion
	}
}
