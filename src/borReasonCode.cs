/*
 * Wraps one ReasonCode data record for editing and ties it to the boReasonCodeList that created
 * it. Property setters write straight into the record and report the change by name, while Update,
 * Delete and Resync hand the whole object back to that parent list. A blank record starts in the
 * New state. boReasonCodeList.Copy loads an existing record and then calls PrepForInsert so it can
 * be saved as a fresh entry.
 */
using System;
using System.ComponentModel;
using MELDADEX.APP.Core;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.AR.DB;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Represents a ReasonCode business object.
	/// </summary>
	/// <remarks>
	/// Most methods defined in RecordAccessInfo.
	/// </remarks>
	public class borReasonCode : borBase<dorReasonCode>, IRecordDelete, IRecordUpdate, IRecordResync
	{
		#region borReasonCode(...) - Constructors

		/// <summary>
		/// Used by boReasonCodeList.Init, so a record made here always starts in the New state.
		/// </summary>
		internal borReasonCode(boReasonCodeList parent)
		{
			if (parent == null) throw new ArgumentNullException("parent");

			// record initialization (here (if coming from menu or toolbar), or...
			this.parentList = parent;
			dorReasonCode dor = new dorReasonCode();
			dor.RecState = DataRecState.New;
			base.RecordInit(dor);
		}

		/// <summary>
		/// A null record is replaced by an empty one in the Clean state, unlike the New state the
		/// other constructor sets.
		/// </summary>
		internal borReasonCode(boReasonCodeList parent, dorReasonCode rec)
		{
			if (parent == null) throw new ArgumentNullException("parent");

			// record initialization (here (if coming from grid), or...)
			this.parentList = parent;
			if (rec == null)
			{
				rec = new dorReasonCode();
				rec.RecState = DataRecState.Clean;
			}
			base.RecordInit(rec);
		}
		private boReasonCodeList parentList;

		#endregion

		#region IRecordUpdate - Methods

		/// <summary>
		/// A null or empty Code is rejected with a ValidationException that names the field.
		/// </summary>
		protected override void RecordBeforeUpdate()
		{
			//ri check that there's a code
			if (String.IsNullOrEmpty(REC.Code))
			{
				ValidationException e = new ValidationException(
				ResAppText.ValueNotBlank("Code")
				);
				throw e;
			}
		}

		public void Update()
		{
			this.parentList.Update(this);
		}

		#endregion
		#region IRecordDelete - Methods

		public void Delete()
		{
			this.parentList.Delete(this);
		}

		#endregion
		#region IRecordResync - Methods

		public bool Resync()
		{
			return this.parentList.Resync(this);
		}

		#endregion

		#region RW Fields - Code, Name, ...

		protected override System.ComponentModel.IBindingList RecordList
		{
			get { return this.parentList.List; }
		}

		#region ID - Integer

		public override int ID
		{
			get { return base.REC.ID; }
		}

		#endregion
		#region Code - String

		public string Code
		{
			get { return base.REC.Code; }
			// Only this setter passes 1 to RegisterChange. aoReasonCode.InsertRec reads
			// GetParam(1) to decide whether to run its unique-code check.
			set { base.REC.Code = value; RegisterChange(1, "Code"); }
		}
		
		#endregion
		#region ExtCode - String

		public string ExtCode
		{
			get { return base.REC.ExtCode; }
			set { base.REC.ExtCode = value; RegisterChange("ExtCode"); }
		}

		#endregion
		#region Name - String

		public virtual string Name
		{
			get { return base.REC.Name; }
			set { base.REC.Name = value; RegisterChange("Name"); }
		}

		#endregion
		#region Inactive - Boolean

		public bool Inactive
		{
			get { return base.REC.Inactive; }
			set { base.REC.Inactive = value; RegisterChange("Inactive"); }
		}

		#endregion
		#region Type - ReasonCodeTypeEnum

		public ReasonCodeTypeEnum Type
		{
			get { return base.REC.Type; }
			set { base.REC.Type = value; RegisterChange("Type"); }
		}

		#endregion

		#endregion

		#region internal PrepForInsert() - Record re-initialization

		/// <summary>
		/// Returns a record that Copy loaded back to the New state and clears its ID, so it no
		/// longer carries the source record's key.
		/// </summary>
		internal void PrepForInsert()
		{
			// reset the record state & clear the id
			REC.ResetChanges(DataRecState.New);
			REC.ID = 0;
		}

		#endregion
	}
}
