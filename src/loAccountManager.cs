/*
 * Provides the cached account manager lookup. Load selects the records and indexes each one by ID
 * in HT and, in result order, in LS. lorAccountManager exposes the read-only fields of one record.
 * lomAccountManager resolves an ID or a code to a record and rejects values that are missing or
 * invalid.
 */
using System;
using System.Collections.Generic;
using MELDADEX.APP.Common;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core;
using MELDADEX.AR.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO {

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
			// A null result or a null list adds no records.
			if (res != null && res.List != null) {

				for (int i = 0; i < res.List.Length; i++) {
					rec = new lorAccountManager(this, res.List[i]);
					HT.Add(rec.ID, rec);
					LS.Add(rec);
				}
			}
		}

		/// <summary>
		/// The record created here has only ID and code set; its constructor marks it inactive
		/// unless the ID is 0.
		/// </summary>
		protected override lorAccountManager CreateRec(int id, string code) {
			return new lorAccountManager(this,  id, code);
		}

	}


	public class lorAccountManager : lorBase {

		loAccountManager m_Parent;
		dorAccountManager m_Manager;

		internal lorAccountManager(loAccountManager parent, int id, string code) {
			if (parent == null) throw new ArgumentNullException("parent");
			m_Parent = parent;

			m_Manager = new dorAccountManager();
			m_Manager.ID = id;
			m_Manager.Code = code;
			m_Manager.Inactive = !(id == 0); // Inactive is TRUE for all records except UNDEFINED
		}

		internal lorAccountManager(loAccountManager parent, dorAccountManager dor) {
			if (parent == null) throw new ArgumentNullException("parent");
			if (dor == null) throw new ArgumentNullException("record");

			m_Parent = parent;
			m_Manager = dor;
		}

		public override int ID { get { return m_Manager.ID; } }
		public override string Code { get { return m_Manager.Code; } }
		public override string Name { get { return m_Manager.Name; } }

		public override bool Inactive { get { return m_Manager.Inactive; } }
		public string PhoneNumber { get { return m_Manager.PhoneNumber; } }
		public string MobileNumber { get { return m_Manager.MobileNumber; } }
		public string EMail { get { return m_Manager.EMail; } }

		public int? LoginID { get { return m_Manager.LoginID; } }
	}


	public class lomAccountManager : lomBase<lorAccountManager> {

		public lomAccountManager(DictionaryResolver<lorAccountManager> dic) : base(dic) {
		}

		public lorAccountManager Resolve(int value) {
			lorAccountManager ret=null;
			// ID 0 means no value and returns null without error. Any other ID must be found and
			// valid; for example, an unknown ID 42 throws a ValidationException naming the ID
			// field.
			if (value != 0) {
				ret = Dictionary[value];
				if (ret == null || !ret.IsValid) throw new ValidationException(ResAppText.ValueInvalid(rhAccountManager.TableName, rhSysRecord.Field.ID, value));
			}
			return ret;
		}

		public lorAccountManager Resolve(string value) {
			lorAccountManager ret = null;
			// A null or empty code returns null; otherwise the same rule applies, and the error
			// names the Code field.
			if (!string.IsNullOrEmpty(value)) {
				ret = Dictionary[value];
				if (ret == null || !ret.IsValid) throw new ValidationException(ResAppText.ValueInvalid(rhAccountManager.TableName, rhSysLookup.Field.Code, value));
			}
			return ret;
		}
	}
}
