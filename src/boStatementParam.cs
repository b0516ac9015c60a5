/*
 * Loads, edits and saves statement settings kept as application data records. The five dunning
 * notice texts are packed into one encoded record, and the three e-mail settings are stored as
 * separate numbered records under another key. Load reads both keys and then calls AcceptChanges.
 * Each setter registers a change under one of two group numbers. Save writes only the groups
 * GetDataStatus reports as changed and resets Context.Storage for each key it posts.
 */
namespace MELDADEX.RMS.AR.BO
{
	using System;
	using MELDADEX.APP.BO;
	using MELDADEX.APP.Common;
	using MELDADEX.APP.DB;
	using MELDADEX.AR.BO;

	public class boStatementParam : boBaseObject<aoSysAppData>
	{
		/// <summary>
		/// Change group numbers that setters pass to RegisterChange and that Save checks through
		/// GetDataStatus; each group is written as a whole.
		/// </summary>
		private const int NoticeChange = 1;
		private const int EMailChange = 2;

		public readonly ContextHelper CH;

		private rrCustomText _noticeText;

		private string _emailFrom;
		private string _emailSubject;
		private string _emailBody;

		public boStatementParam(IBusinessContext ctx)
			: base(ctx)
		{
			CH = new ContextHelper(Context);
			_noticeText = new rrCustomText();
		}

		public override bool AccessOK(AccessTokenType access)
		{
			// Print access is checked against one permission code, and every other access type
			// against the other.
			return (access == AccessTokenType.Print) ? CH.AccessOK("50.00") : CH.AccessOK("50.10.40");
		}

		public void Load()
		{
			var rec = GetRecord(StatementDunningNotice.KEY);
			if (rec != null)
			{
				_noticeText.Decode(rec.Data);
			}
			else
			{
				// When no record is stored, the notice text is decoded from null rather than left
				// holding earlier text.
				_noticeText.Decode(null);
			}

			var emailRecords = SelectRecords(StatementEMailSettings.KEY);
			if (emailRecords != null)
			{
				foreach (var emailRecord in emailRecords)
				{
					// Record numbers 0, 1 and 2 map to sender, subject and body, and any other
					// number is ignored. A setting with no record keeps its previous value.
					switch (emailRecord.Number)
					{
						case 0: _emailFrom = emailRecord.Data; break;
						case 1: _emailSubject = emailRecord.Data; break;
						case 2: _emailBody = emailRecord.Data; break;
					}
				}
			}

			AcceptChanges();
		}

		public void Save()
		{
			recSysAppData rec;

			if (GetDataStatus(NoticeChange))
			{
				rec = new recSysAppData();
				rec.Data = _noticeText.Encode();

				PostRecord(StatementDunningNotice.KEY, rec);

				Context.Storage.Reset(StatementDunningNotice.KEY);
			}

			if (GetDataStatus(EMailChange))
			{
				// All three e-mail records are rewritten together, even when only one of the
				// e-mail setters ran.
				var val = new recSysAppData[3];

				rec = new recSysAppData();
				rec.Number = 0;
				rec.Data = _emailFrom;
				val[0] = rec;

				rec = new recSysAppData();
				rec.Number = 1;
				rec.Data = _emailSubject;
				val[1] = rec;

				rec = new recSysAppData();
				rec.Number = 2;
				rec.Data = _emailBody;
				val[2] = rec;

				// create records
				PostRecords(StatementEMailSettings.KEY, val);

				Context.Storage.Reset(StatementEMailSettings.KEY);
			}

			AcceptChanges();
		}

		private recSysAppData GetRecord(int key)
		{
			return (recSysAppData)BaseGet(ParamEncoder.EncodeKey(key), null);
		}

		private recSysAppData[] SelectRecords(int key)
		{
			return (recSysAppData[])BaseSelect(null, null, ParamEncoder.EncodeKey(key), null);
		}


		private void PostRecord(int key, recSysAppData rec)
		{
			if (rec == null) throw new ArgumentNullException("rec");

			BasePost(rec, ParamEncoder.EncodeKey(key), "U");
		}

		private void PostRecords(int key, recSysAppData[] rec)
		{
			if (rec == null) throw new ArgumentNullException("rec");

			BasePost(rec, ParamEncoder.EncodeKey(key), null);
		}

		public string DunningNotice0
		{
			get { return GetNotice(0); }
			set { SetNotice(0, value); }
		}

		public string DunningNotice1
		{
			get { return GetNotice(1); }
			set { SetNotice(1, value); }
		}

		public string DunningNotice2
		{
			get { return GetNotice(2); }
			set { SetNotice(2, value); }
		}

		public string DunningNotice3
		{
			get { return GetNotice(3); }
			set { SetNotice(3, value); }
		}

		public string DunningNotice4
		{
			get { return GetNotice(4); }
			set { SetNotice(4, value); }
		}

		private string GetNotice(int index)
		{
			return _noticeText.GetText(index.ToString());
		}

		/// <summary>
		/// Slots are keyed by the index as text, so DunningNotice3 uses "3". Any slot change flags
		/// the whole notice group, so Save re-encodes all five texts into one record.
		/// </summary>
		private void SetNotice(int index, string text)
		{
			_noticeText.SetText(index.ToString(), text);

			RegisterChange(NoticeChange, "DunningNotice");
		}

		public string EMailFrom
		{
			get { return _emailFrom; }
			set { _emailFrom = value; RegisterChange(EMailChange, "EMailFrom"); }
		}

		public string EMailSubject
		{
			get { return _emailSubject; }
			set { _emailSubject = value; RegisterChange(EMailChange, "EMailSubject"); }
		}

		public string EMailBody
		{
			get { return _emailBody; }
			set { _emailBody = value; RegisterChange(EMailChange, "EMailBody"); }
		}
	}
}
