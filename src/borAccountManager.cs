/*
 * Wraps one account manager data record for editing inside its parent list, which owns the binding
 * list and performs update, delete and resync. Setters write to the record and register the
 * changed property, with Code registered under group 1 instead of the default. Setting the full
 * name or the name parts rebuilds Name in last-comma-first form.
 */
using System;
using System.ComponentModel;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO {

	public class borAccountManager : borBase<dorAccountManager>, IRecordDelete, IRecordUpdate, IRecordResync {

		boAccountManagerList m_Parent;

		/// <summary>
		/// A record built here starts in the New state. The other constructor, when given null,
		/// creates an empty record in the Clean state instead.
		/// </summary>
		internal borAccountManager(boAccountManagerList parent) {
			if (parent == null) throw new ArgumentNullException("parent");
			m_Parent = parent;
			dorAccountManager rec = new dorAccountManager();
			rec.RecState = DataRecState.New;
			RecordInit(rec);
		}

		internal borAccountManager(boAccountManagerList parent, dorAccountManager rec) {
			if (parent == null) throw new ArgumentNullException("parent");
			m_Parent = parent;
			if (rec == null) {
				rec = new dorAccountManager();
				rec.RecState = DataRecState.Clean;
			}
			RecordInit(rec);
		}

		protected override IBindingList RecordList { get { return m_Parent.List; } }
		public override int ID { get { return REC.ID; } }

		public string Code {
			get { return REC.Code; }
			set { REC.Code = value; RegisterChange(1, "Code"); }
		}

		public string ExtCode {
			get { return REC.ExtCode; }
			set { REC.ExtCode = value; RegisterChange("ExtCode"); }
		}

		public virtual string Name {
			get { return REC.Name; }
			set { REC.Name = value; RegisterChange("Name"); }
		}

		public bool Inactive {
			get { return REC.Inactive; }
			set { REC.Inactive = value; RegisterChange("Inactive"); }
		}

		public IContactName DetailName { get { return REC.DetailName; } }

		public string FullName {
			get { return REC.DetailName.GetText(); }
			set { REC.DetailName.SetText(value);this.UpdateName();  RegisterChange("FullName"); }
		}

		public void SetName(string title, string first, string middle, string last, string suffix) {
			REC.DetailName.Copy(title, first, middle, last, suffix);
			this.UpdateName();
			RegisterChange("FullName");
		}

		void UpdateName() {
			// Name is derived from the detail name, so a Name set directly is overwritten the next
			// time FullName or SetName runs.
			REC.Name = ContactFormat.GetName(this.DetailName, ContactNameFormat.LastComaFirst);
			NotifyChanges("Name");
		}

		public string PhoneNumber {
			get { return REC.PhoneNumber; }
			set { REC.PhoneNumber = value; RegisterChange("PhoneNumber"); }
		}

		public string MobileNumber {
			get { return REC.MobileNumber; }
			set { REC.MobileNumber = value; RegisterChange("MobileNumber"); }
		}

		public string EMail {
			get { return REC.EMail; }
			set { REC.EMail = value; RegisterChange("EMail"); }
		}


		// ------------------------------------------------------------

		protected override void RecordBeforeUpdate() {

			// validate code
			if (string.IsNullOrEmpty(REC.Code)) throw new ValidationException(ResAppText.ValueNotBlank("Code"));
		}

		public void Update() {
			m_Parent.Update(this);
		}

		public void Delete() {
			m_Parent.Delete(this);
		}

		public bool Resync() {
			return m_Parent.Resync(this);
		}

		internal void ResetKeepNew() {
			// Returns the record to the New state with ID 0; the other fields are not touched
			// here.
			REC.ResetChanges(DataRecState.New);
			REC.ID=0;
		}
	}
}
