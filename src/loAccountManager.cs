using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO {

	/// <summary>
	/// Read-only lookup of all account managers, filled into HT by ID and LS in query order.
	/// </summary>
	[NumberAttribute(101101006)]
	public class loAccountManager : loBase<lorAccountManager,aoAccountManager> {

		public loAccountManager(IBusinessContext ctx) : base(ctx) {
		}

		// ------------------------------------------------------------

		public override void Load() {

			lorAccountManager rec;
			dolRecord<dorAccountManager> res;

			base.Load();

			res = (dolRecord<dorAccountManager>)BaseSelect();
			// A null result or list leaves the lookup empty without an error.
			if (res != null && res.List != null) {

				for (int i = 0; i < res.List.Length; i++) {
					rec = new lorAccountManager(this, res.List[i]);
					HT.Add(rec.ID, rec);
					LS.Add(rec);
				}
			}
		}

		/// <summary>
		/// Placeholder entry that carries only an ID and a code.
		/// </summary>
		protected override lorAccountManager CreateRec(int id, string code) {
			return new lorAccountManager(this,  id, code);
		}

	}


	public class lorAccountManager : lorBase {

		loAccountManager fk;
		dorAccountManager fl;

		internal lorAccountManager(loAccountManager parent, int id, string code) {
			if (parent == null) throw new ArgumentNullException("parent");
			fk = parent;

			fl = new dorAccountManager();
			fl.ID = id;
			fl.Code = code;
			fl.Inactive = !(id == 0); // Inactive is TRUE for all records except UNDEFINED
		}

		internal lorAccountManager(loAccountManager parent, dorAccountManager dor) {
			if (parent == null) throw new ArgumentNullException("parent");
			if (dor == null) throw new ArgumentNullException("record");

			fk = parent;
			fl = dor;
		}

		public override int ID { get { return fl.ID; } }
		public override string Code { get { return fl.Code; } }
		public override string Name { get { return fl.Name; } }

		public override bool Inactive { get { return fl.Inactive; } }
		public string PhoneNumber { get { return fl.PhoneNumber; } }
		public string MobileNumber { get { return fl.MobileNumber; } }
		public string EMail { get { return fl.EMail; } }

		public int? LoginID { get { return fl.LoginID; } }
	}


	public class lomAccountManager : lomBase<lorAccountManager> {

		public lomAccountManager(DictionaryResolver<lorAccountManager> dic) : base(dic) {
		}

		/// <summary>
		/// Zero means no manager and returns null. A nonzero ID that is missing or not valid throws
		/// ValidationException instead of returning null.
		/// </summary>
		public lorAccountManager Resolve(int value) {
			lorAccountManager ret=null;
			if (value != 0) {
				ret = Dictionary[value];
				if (ret == null || !ret.IsValid) throw new ValidationException(ResAppText.ValueInvalid(rhAccountManager.TableName, rhSysRecord.Field.ID, value));
			}
			return ret;
		}

		/// <summary>
		/// A null or empty code returns null. An unknown or invalid code throws
		/// ValidationException.
		/// </summary>
		public lorAccountManager Resolve(string value) {
			lorAccountManager ret = null;
			if (!string.IsNullOrEmpty(value)) {
				ret = Dictionary[value];
				if (ret == null || !ret.IsValid) throw new ValidationException(ResAppText.ValueInvalid(rhAccountManager.TableName, rhSysLookup.Field.Code, value));
			}
			return ret;
		}
	}
}
