/*
 * Account groups are read, listed, saved and deleted through aoAccountGroup, which calls the
 * doAccountGroup data access object. boAccountGroupList is the editing list: it builds
 * borAccountGroup records and fetches them by encoded ID. Post runs its insert or delete inside
 * one transaction and then clears the cached loAccountGroup dictionary for session contexts. The
 * list clears the same cache whenever it changes, so lookups reload after edits.
 */
namespace MELDADEX.RMS.AR.BO
{
	public class aoAccountGroup : MELDADEX.APP.BO.aoBase, MELDADEX.APP.BO.IActionSelect, MELDADEX.APP.BO.IActionGet, MELDADEX.APP.BO.IActionPost
	{
		public aoAccountGroup(MELDADEX.APP.BO.ISessionContext ctx) : base(ctx) {}

		public object Select(object query, object rec, string key, string param)
		{
			return base.DataAccess<MELDADEX.AR.DB.doAccountGroup>().GetList(base.DefaultScope, (MELDADEX.APP.DB.rrTableQuery) query, MELDADEX.APP.BO.ParamEncoder.DecodeKey(key), param);
		}

		public object Get(string key, string param)
		{
			int ID = 0;
			string text = null;
			// EvaluateKey splits the key into text and a kind. Null means the text is an encoded
			// ID, 0 asks for an exact Name match and a positive kind asks for a loose one. A
			// negative kind matches no branch, so ID stays 0 and null is returned.
			int? keyKind = MELDADEX.APP.BO.ParamEncoder.EvaluateKey(key, out text);
			if (keyKind == null)
			{
				ID = MELDADEX.APP.BO.ParamEncoder.DecodeKey(text);
			}
			else if (keyKind.Value == 0)
			{
				ID = MELDADEX.APP.DB.Helper.FindRecordKeyExact(base.DefaultScope, "AR_AccountGroup", "ID", text, "Name");
			}
			else if (keyKind.Value > 0)
			{
				ID = MELDADEX.APP.DB.Helper.FindRecordKeyLoose(base.DefaultScope, "AR_AccountGroup", "ID", text, "Name");
			}

			if (ID == 0) return null;
			MELDADEX.AR.DB.dorAccountGroup dor = base.DataAccess<MELDADEX.AR.DB.doAccountGroup>().Get(base.DefaultScope, ID);
			return dor;
		}

		public object Post(object rec, string key, string param)
		{
			if (rec == null) throw (new System.ArgumentNullException("record"));
			MELDADEX.AR.DB.dorAccountGroup dor = (MELDADEX.AR.DB.dorAccountGroup) rec;

			using (MELDADEX.APP.DB.SqlDatabaseScope db = base.BeginTran())
			{
				// A null or empty key routes to Insert. Any other key, whatever its value, routes
				// to Delete.
				if (string.IsNullOrEmpty(key))	this.Insert(db, dor);
				else					this.Delete(db, dor);
				// Commit is reached only if Insert or Delete returned without throwing.
				// AcceptChanges runs only after the commit.
				db.Commit();
			}
			dor.AcceptChanges();

			if (base.Context.Descriptor.Type == MELDADEX.APP.Common.ContextTypeEnum.Session)
				base.Context.Dictionary.Reset<loAccountGroup>();

			return dor;
		}

		private void Insert(MELDADEX.APP.DB.SqlDatabaseScope db, MELDADEX.AR.DB.dorAccountGroup dor)
		{
			// The Code uniqueness test runs only when the record's param 1 is set, and the
			// record's own ID is passed along with the code.
			if (dor.GetParam(1)) MELDADEX.APP.DB.Helper.TestUniqueCode(db, "AR_AccountGroup", "Code", MELDADEX.APP.Common.rhSysLookup.Field.Code, dor.Code, dor.ID, null);
			base.DataAccess<MELDADEX.AR.DB.doAccountGroup>().Update(db, dor);
		}

		private void Delete(MELDADEX.APP.DB.SqlDatabaseScope db, MELDADEX.AR.DB.dorAccountGroup dor)
		{
			// A group still referenced by an AR_Account row through GroupID fails this check.
			// ErrorTableRelation is then called with the group's code before the data access
			// Delete.
			if (!MELDADEX.APP.DB.Helper.CheckTableRelation(db, "AR_Account", null, dor.ID, new string[] { "GroupID" }))
				MELDADEX.APP.DB.Helper.ErrorTableRelation(MELDADEX.AR.Common.rhAccountGroup.TableName, dor.Code, MELDADEX.AR.Common.rhAccount.TableName);
			base.DataAccess<MELDADEX.AR.DB.doAccountGroup>().Delete(db, dor);
		}
	}

	public class boAccountGroupList : MELDADEX.APP.BO.boListEdit<borAccountGroup, MELDADEX.AR.DB.dorAccountGroup, aoAccountGroup>
	{
		public readonly ContextHelper CH;

		public boAccountGroupList(MELDADEX.APP.BO.IBusinessContext ctx) : base(ctx)
		{
			this.CH = new ContextHelper(base.Context);
		}

		public override bool AccessOK(MELDADEX.APP.Common.AccessTokenType access)
		{
			// Browse access is checked against token "50.00", and every other access type against
			// "50.20".
			return access == MELDADEX.APP.Common.AccessTokenType.Browse ? this.CH.AccessOK("50.00") : this.CH.AccessOK("50.20");
		}

		// object factory override

		protected override MELDADEX.APP.DB.rrTable GetTable() { return MELDADEX.APP.DB.TableSchema.Blank("AR_AccountGroup", "Code"); }

		protected override borAccountGroup CreateRec(MELDADEX.AR.DB.dorAccountGroup dor) { return new borAccountGroup(this, dor); }

		protected override void ListChanged() { base.Context.Dictionary.Reset<loAccountGroup>(); }

		// create methods

		public borAccountGroup Init()
		{
			return new borAccountGroup(this);
		}

		public borAccountGroup Copy(int ID, borAccountTypeEditMode mode)
		{
			// Copy loads the record through Edit and then calls Copy on it. An ID with no record
			// gives null without copying.
			borAccountGroup rec = this.Edit(ID, mode);
			if (rec != null) rec.Copy();
			return rec;
		}

		public borAccountGroup Edit(int ID, borAccountTypeEditMode mode)
		{
			// The ID is encoded into a key and the mode into an edit param string: Full gives "EF"
			// and any other mode gives "E".
			MELDADEX.AR.DB.dorAccountGroup dor = base.GetRecord(MELDADEX.APP.BO.ParamEncoder.EncodeKey(ID), this.EditParams(mode));
			return dor == null ? null : new borAccountGroup(this, dor);
		}

		private string ViewParams(borAccountTypeViewMode mode)
		{
			// Full gives "VF" and any other mode gives "V".
			string s = "V";
			if (mode == borAccountTypeViewMode.Full) s += "F";
			return s;
		}
		private string EditParams(borAccountTypeEditMode mode)
		{
			string s = "E";
			if (mode == borAccountTypeEditMode.Full) s += "F";
			return s;
		}
	}
}
