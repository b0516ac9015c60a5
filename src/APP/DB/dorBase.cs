using System;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// The state of a record against the database. Callers name one state in several ways; the
	/// names share one value, so every check means the same state.
	/// </summary>
	public enum DataRecState
	{
		Unchanged = 0, Clean = Unchanged,
		New = 1, Added = New, Add = New, Inserted = New,
		Modified = 2,
	}

	/// <summary>
	/// A record of one table row: its ID, its state, and the change flags the ao classes test.
	/// </summary>
	[Serializable]
	public abstract class dorBase
	{
		private long m_Params;

		public int ID { get; set; }

		public DataRecState RecState { get; set; }

		/// <summary>
		/// Sets flag n (1..63), e.g. "test this code for uniqueness".
		/// </summary>
		public void SetParam(int n) { this.m_Params |= 1L << n; }

		public bool GetParam(int n) { return (this.m_Params & (1L << n)) != 0; }

		internal dorBase Copy() { return (dorBase)this.MemberwiseClone(); }

		/// <summary>
		/// Puts the record into the given state. A record made new (a copy) gets every flag set, so
		/// the ao class tests its values as a new record's; any other state clears the flags.
		/// </summary>
		public void ResetChanges(DataRecState state)
		{
			this.m_Params = state == DataRecState.New ? ~0L : 0;
			this.RecState = state;
		}

		/// <summary>
		/// Called once the record is saved: it is clean again.
		/// </summary>
		public void AcceptChanges() { this.ResetChanges(DataRecState.Unchanged); }
	}

	/// <summary>
	/// One page of records, as the list selects return it.
	/// </summary>
	[Serializable]
	public class dolRecord<T>
	{
		public T[] List { get; set; }
		public int Pages { get; set; }
		public int CurrentPage { get; set; }
	}
}
