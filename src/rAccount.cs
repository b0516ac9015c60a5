/*
 * This code defines read-only contact records and three POS settings blocks for accounts.
 * borOpticalContact wraps a contact data record and exposes its fields, reaching address fields
 * through REC.Address. Each settings class uses a KEY equal to its NumberAttribute number. On Load
 * it reads the system app data row stored under that key and passes the row's text to a small dat
 * class, which parses the text into fields and can encode them back. AccountPosIntegration also
 * consults a configuration record that can switch its Optical flag off.
 */
namespace MELDADEX.RMS.AR.BO
{
	public class borOpticalContact : MELDADEX.APP.BO.borBaseRO<MELDADEX.AR.DB.dorOpticalContactBase>, MELDADEX.APP.Common.IContact, MELDADEX.APP.Common.IRecord
	{
		internal borOpticalContact(boOpticalContact parent, MELDADEX.AR.DB.doaOpticalContact doa)
		{
			if (parent == null) throw (new System.ArgumentNullException("parent"));
			// The wrapped record is doa.REC cast to the base contact type, so a doa without a
			// record is rejected just as a null doa is.
			if (doa == null || doa.REC == null) throw (new System.ArgumentNullException("record"));
			base.RecordInit((MELDADEX.AR.DB.dorOpticalContactBase) doa.REC);
		}

		internal borOpticalContact(boOpticalContacts parent, MELDADEX.AR.DB.dorOpticalContactBase dor)
		{
			if (parent == null) throw (new System.ArgumentNullException("parent"));
												if (dor == null) throw (new System.ArgumentNullException("record"));
			base.RecordInit(dor);
		}
		// public properties

		public string LookupCode { get { return REC.AccountNumber; } }
		public string LookupName { get { return REC.Name; } }

		public string Number { get { return REC.AccountNumber; } }
		public override int ID { get { return REC.ID; } }
		public System.DateTime LastUpdated { get { return REC.LastUpdated; } }

		public string AccountNumber { get { return REC.AccountNumber; } }
		public string Name { get { return REC.Name; } }
		public MELDADEX.APP.Common.IContactName DetailName { get { return REC.DetailName; } }
		/// <summary>
		/// FullName is the detail name's text for format 0 and is read on every access.
		/// </summary>
		public string FullName { get { return REC.DetailName.GetText(0); } }
		public string JobTitle { get { return REC.JobTitle; } }
		public string Company { get { return REC.Company; } }

		/// <summary>
		/// Each address property reads through Address, that is REC.Address, on every access.
		/// </summary>
		public string Address1 { get { return this.Address.Address1; } }
		public string Address2 { get { return this.Address.Address2; } }
		public string City { get { return this.Address.City; } }
		public string State { get { return this.Address.State; } }
		public string Zip { get { return this.Address.Zip; } }
		public string Country { get { return this.Address.Country; } }
		public string PhoneNumber { get { return this.Address.Phone; } }
		public string EMail { get { return this.Address.EMail; } }
		public MELDADEX.APP.Common.IContactAddress Address { get { return REC.Address; } }

		// public object interface method

		public static borOpticalContact Get(MELDADEX.APP.BO.IBusinessContext ctx, int ID)
		{
			// ObjectFactory supplies the boOpticalContact instance for the given context, and that
			// instance's Get does the lookup by ID.
			return ((boOpticalContact) MELDADEX.APP.BO.ObjectFactory.GetObject(typeof(boOpticalContact), ctx)).Get(ID);
		}
	}

	[MELDADEX.APP.Common.NumberAttribute(101110003)]
	public class AccountPosSettings : MELDADEX.APP.BO.bdoBase
	{
		public const int KEY = 101110003;

		private datAccountPosSettings m_data;
		public AccountPosSettings(MELDADEX.APP.BO.IBusinessContext ctx) : base(ctx)
		{
			this.m_data = new datAccountPosSettings();
		}
		public int TenderType { get { return this.m_data.TenderType; } }

		public override void Load()
		{
			MELDADEX.APP.DB.recSysAppData rec = (new MELDADEX.APP.BO.boSysAppData(this.Context)).Get(AccountPosSettings.KEY);
			// With no stored row, m_data keeps its defaults, so TenderType stays 0.
			if (rec != null)
			{
				this.m_data.Decode(rec.Text);
			}
		}
	}
	public class datAccountPosSettings
	{
		public int TenderType;
		public int PaymenItem;

		/// <summary>
		/// The text is "TenderType:PaymenItem": "3:7" gives TenderType 3 and PaymenItem 7. A field
		/// that does not parse is set to 0.
		/// </summary>
		public void Decode(string text)
		{
			// Null or empty text leaves both fields as they were instead of zeroing them. Text
			// with no colon sets only TenderType and leaves PaymenItem unchanged.
			if (string.IsNullOrEmpty(text)) return;
			string[] as_flds = text.Split(':');
			if (as_flds == null) return;
			if (as_flds.Length == 0) return;
			int.TryParse(as_flds[0], out this.TenderType);
			if (as_flds.Length > 1) int.TryParse(as_flds[1], out this.PaymenItem);
		}

		public string Encode()
		{
			// Encode writes the format that Decode reads: TenderType 2 and PaymenItem 0 give
			// "2:0".
			return string.Format("{0}:{1}", this.TenderType, this.PaymenItem);
		}
	}

	[MELDADEX.APP.Common.NumberAttribute(101110004)]
	public class AccountPosVariable : MELDADEX.APP.BO.bdoBase
	{
		public const int KEY = 101110004;

		private datAccountPosVariable m_data;
		private string m_text;
		public AccountPosVariable(MELDADEX.APP.BO.IBusinessContext ctx) : base(ctx)
		{
			this.m_data = new datAccountPosVariable();
			this.m_text = null;
		}
		/// <summary>
		/// Text is null until Load finds a stored row. It then holds the decoded slots encoded
		/// again, so unreadable characters come back as X.
		/// </summary>
		public string Text { get { return this.m_text; } }
		/// <summary>
		/// Reads and writes pass straight to datAccountPosVariable, which ignores out-of-range
		/// indexes and values.
		/// </summary>
		public byte this[int index]
		{
			get
			{
				return this.m_data[index];
			}
			set
			{
				this.m_data[index] = value;
			}
		}

		public override void Load()
		{
			MELDADEX.APP.DB.recSysAppData rec = (new MELDADEX.APP.BO.boSysAppData(this.Context)).Get(AccountPosVariable.KEY);
			if (rec != null)
			{
				this.m_data.Decode(rec.Text);
				this.m_text = this.m_data.Encode();
			}
		}
	}
	public class datAccountPosVariable
	{
		/// <summary>
		/// The eight indexes 0 to 7 name the eight slots in m_list.
		/// </summary>
		public static class Variable
		{
			public const int Account			= 0;
			public const int AccountName		= 1;
			public const int BillingAccount		= 2;
			public const int Balance			= 3;
			public const int BalanceDue			= 4;
			public const int CreditLimit		= 5;
			public const int AvailableCredit	= 6;
			public const int Currency			= 7;
		}
		private const int MAX_LEN = 8;
		/// <summary>
		/// Each slot holds 0 when unset, or a digit plus one, so the digits 0 to 9 are stored as 1
		/// to 10.
		/// </summary>
		private byte[] m_list = new byte[datAccountPosVariable.MAX_LEN];

		private const string X = "X";
		public void Decode(string text)
		{
			// Empty text returns before the reset loop, so the earlier slot values are kept.
			if (string.IsNullOrEmpty(text)) return;
			for (int i=0; i < this.m_list.Length; i++)
			{
				this.m_list[i] = 0;
				if (i >= text.Length) continue;

				string s = text.Substring(i, 1);
				if (s == X) continue;

				byte b;
				if (byte.TryParse(s, out b)) this.m_list[i] = ++b;
			}
		}

		public string Encode()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i=0; i < this.m_list.Length; i++)
			{
				// Unset or out-of-range slots are written as X and the rest as the stored value
				// minus one. Slots 4, 0 and 2 followed by five zeros encode to "3X1XXXXX".
				if (this.m_list[i] <= 0 || this.m_list[i] > 10)
				{
					sb.Append(X);
					continue;
				}
				sb.AppendFormat("{0}", this.m_list[i] - 1);
			}
			string text = sb.ToString();
			return text;
		}

		public byte this[int index]
		{
			get
			{
				if (index < 0 || index >= this.m_list.Length)
					return 0;

				return this.m_list[index];
			}
			set
			{
				if (index < 0 || index >= this.m_list.Length)
					return;

				// Values above 10 are ignored, which keeps every slot within the range that Encode
				// can write as a digit.
				if (value < 0 || value > 10) return;
				this.m_list[index] = value;
			}
		}
	}

	[MELDADEX.APP.Common.NumberAttribute(101110005)]
	public class AccountPosIntegration : MELDADEX.APP.BO.bdoBase
	{
		public const int KEY = 101110005;

		private datAccountPosIntegration m_data;
		public AccountPosIntegration(MELDADEX.APP.BO.IBusinessContext ctx) : base(ctx)
		{
			this.m_data = new datAccountPosIntegration();
		}
		public bool Optical { get { return this.m_data.Optical; } }

		public override void Load()
		{
			MELDADEX.APP.DB.recSysAppData rec = (new MELDADEX.APP.BO.boSysAppData(this.Context)).Get(AccountPosIntegration.KEY);
			// Without a stored row, Optical stays false and the configuration record is not read.
			if (rec == null) return;
			this.m_data.Decode(rec.Text);

			// The configuration record can only turn Optical off. Optical ends up true only when
			// the stored text starts with "1" and the record is either absent or has Optical set.
			recAccountPosIntegration frec = AccountPosIntegration.Get(this.Context);
			if (frec != null && !frec.Optical)
				this.m_data.Optical = false;
		}

		internal static recAccountPosIntegration Get(MELDADEX.APP.BO.IBusinessContext ctx)
		{
			const int key = AccountPosIntegration.KEY;
			// The lookup goes through the context proxy to aoConfiguration, using the same KEY
			// encoded as its key.
			return (recAccountPosIntegration) ctx.Proxy.Get(ctx, typeof(aoConfiguration), MELDADEX.APP.BO.ParamEncoder.EncodeKey(key), null);
		}
	}
	public class datAccountPosIntegration
	{
		public bool Optical;

		public void Decode(string text)
		{
			if (string.IsNullOrEmpty(text)) return;
			string[] as_flds = text.Split(':');
			if (as_flds == null) return;
			// Only a first field of exactly "1" sets Optical. Anything else leaves it unchanged
			// rather than clearing it.
			if (as_flds.Length > 0 && as_flds[0] == "1")
				this.Optical = true;
		}

		public string Encode()
		{
			// Optical is written as "1" or "0", which Decode reads back.
			return string.Format("{0}", this.Optical ? 1 : 0);
		}
	}
}
