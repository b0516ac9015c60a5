using System;
using System.ComponentModel;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public interface IRecordDelete
	{
		void Delete();
	}

	public interface IRecordUpdate
	{
		void Update();
	}

	public interface IRecordResync
	{
		bool Resync();
	}

	/// <summary>
	/// A read-only business record over one data record.
	/// </summary>
	[Serializable]
	public abstract class borBaseRO<TDor> where TDor : dorBase
	{
		protected borBaseRO()
		{
		}

		protected TDor REC { get; private set; }

		public abstract int ID { get; }

		protected void RecordInit(TDor rec)
		{
			this.REC = rec;
			this.OnRecordInit();
		}

		private protected virtual void OnRecordInit()
		{
		}

		internal TDor Record { get { return this.REC; } }

		internal void Reload(TDor rec) { this.RecordInit(rec); }
	}

	/// <summary>
	/// An editable business record: its setters register changes on the data record, and the
	/// hooks below let each record check, pack and take back its data around a save.
	/// </summary>
	[Serializable]
	public abstract class borBase<TDor> : borBaseRO<TDor>, INotifyPropertyChanged, IEditableObject, IDataErrorInfo
		where TDor : dorBase
	{
		private bool m_Changed;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		private protected override void OnRecordInit()
		{
			this.m_Changed = false;
			this.RecordBuild();
		}

		public DataRecState RecordState { get { return this.REC.RecState; } }

		/// <summary>
		/// A copy of the record for a save, as a call to a server hands over: a refused save
		/// leaves the record as it was, and a saved one comes back through Synch.
		/// </summary>
		protected TDor RecordPack()
		{
			return (TDor)this.REC.Copy();
		}

		protected void RegisterChange(string field)
		{
			this.RegisterChange(0, field);
		}

		/// <summary>
		/// Marks the record changed, sets change flag param (when above 0) for the ao class to
		/// test, and tells the field's listeners.
		/// </summary>
		protected virtual void RegisterChange(int param, string field)
		{
			if (this.REC.RecState == DataRecState.Unchanged) this.REC.RecState = DataRecState.Modified;
			if (param > 0) this.REC.SetParam(param);
			this.m_Changed = true;
			if (this.EnableFieldChange) this.NotifyChange(field);
		}

		/// <summary>
		/// Tells listeners that a field changed; null means all fields.
		/// </summary>
		protected void NotifyChange(string field)
		{
			PropertyChangedEventHandler h = this.PropertyChanged;
			if (h != null) h(this, new PropertyChangedEventArgs(field ?? String.Empty));
		}

		protected void NotifyChanges(params string[] fields)
		{
			foreach (string f in fields) this.NotifyChange(f);
		}

		public virtual bool HasChanges()
		{
			return this.m_Changed || this.REC.RecState != DataRecState.Unchanged;
		}

		/// <summary>
		/// Called after a record is taken in, to build what the record derives from it.
		/// </summary>
		protected virtual void RecordBuild()
		{
		}

		/// <summary>
		/// Takes in the data a save or read returned.
		/// </summary>
		protected virtual void ObjectSynch(object data, string key)
		{
			this.RecordInit(data.ObjectToClass<TDor>());
		}

		/// <summary>
		/// The data a save posts.
		/// </summary>
		protected virtual object ObjectExtract(string key)
		{
			return this.RecordPack();
		}

		/// <summary>
		/// Whether a registered change is told to the field's listeners.
		/// </summary>
		protected virtual bool EnableFieldChange { get { return false; } }

		/// <summary>
		/// Checks the record before it is saved; throws to refuse the save.
		/// </summary>
		protected virtual void RecordBeforeUpdate()
		{
		}

		/// <summary>
		/// The list that holds this record, if any.
		/// </summary>
		protected virtual IBindingList RecordList { get { return null; } }

		protected virtual bool IsEditableObject { get { return true; } }

		protected virtual void RecordBeginEdit()
		{
		}

		protected virtual void RecordCancelEdit()
		{
		}

		protected virtual void RecordEndEdit()
		{
		}

		protected virtual string GetDataErrorInfo()
		{
			return String.Empty;
		}

		#region IEditableObject, IDataErrorInfo

		void IEditableObject.BeginEdit() { if (this.IsEditableObject) this.RecordBeginEdit(); }
		void IEditableObject.CancelEdit() { if (this.IsEditableObject) this.RecordCancelEdit(); }
		void IEditableObject.EndEdit() { if (this.IsEditableObject) this.RecordEndEdit(); }
		string IDataErrorInfo.Error { get { return this.GetDataErrorInfo(); } }
		string IDataErrorInfo.this[string column] { get { return String.Empty; } }

		#endregion

		#region Forwarders for the bo classes

		internal void BeforeUpdate() { this.RecordBeforeUpdate(); }
		internal object Extract(string key) { return this.ObjectExtract(key); }
		internal void Synch(object data, string key) { this.ObjectSynch(data, key); }

		/// <summary>
		/// The record is saved: it is clean again.
		/// </summary>
		internal void Accept()
		{
			this.REC.AcceptChanges();
			this.m_Changed = false;
		}

		#endregion
	}
}
