using System;
using System.Globalization;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.BO
{
	/// <summary>
	/// The account settings, stored as "AccountGroup:CustomerGroup:StatementType:NumberSeries:UseRmsNumber:CustomField".
	/// </summary>
	public class datAccountSettings
	{
		public int AccountGroup;
		public int CustomerGroup;
		public int StatementType;
		public int NumberSeries;
		public bool UseRmsNumber;
		/// <summary>The customer's custom text field (1..5) that holds the account number; 0 for none.</summary>
		public int CustomField;

		public void Decode(string text)
		{
			if (String.IsNullOrEmpty(text)) return;
			string[] f = text.Split(':');
			if (f.Length > 0) Int32.TryParse(f[0], out this.AccountGroup);
			if (f.Length > 1) Int32.TryParse(f[1], out this.CustomerGroup);
			if (f.Length > 2) Int32.TryParse(f[2], out this.StatementType);
			if (f.Length > 3) Int32.TryParse(f[3], out this.NumberSeries);
			if (f.Length > 4) this.UseRmsNumber = f[4] == "1";
			if (f.Length > 5) Int32.TryParse(f[5], out this.CustomField);
		}

		public string Encode()
		{
			return String.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}:{3}:{4}:{5}", this.AccountGroup, this.CustomerGroup,
				this.StatementType, this.NumberSeries, this.UseRmsNumber ? 1 : 0, this.CustomField);
		}
	}

	[Number(101100001)]
	public class AccountSettings : bdoBase
	{
		public const int KEY = 101100001;

		private readonly datAccountSettings m_data = new datAccountSettings();

		public AccountSettings(IBusinessContext ctx) : base(ctx)
		{
		}

		public int AccountGroup { get { return this.m_data.AccountGroup; } }
		public int CustomerGroup { get { return this.m_data.CustomerGroup; } }
		public int StatementType { get { return this.m_data.StatementType; } }
		public int NumberSeries { get { return this.m_data.NumberSeries; } }
		public bool UseRmsNumber { get { return this.m_data.UseRmsNumber; } }
		public int CustomField { get { return this.m_data.CustomField; } }

		public override void Load()
		{
			recSysAppData rec = new boSysAppData(this.Context).Get(KEY);
			if (rec != null) this.m_data.Decode(rec.Text);
		}
	}

	/// <summary>
	/// The billing settings, stored as "ClosingDayOfMonth".
	/// </summary>
	public class datAccountBillingSettings
	{
		/// <summary>The day of the month a billing period closes on; 0 means the month's last day.</summary>
		public int ClosingDayOfMonth;

		public void Decode(string text)
		{
			if (String.IsNullOrEmpty(text)) return;
			Int32.TryParse(text.Split(':')[0], out this.ClosingDayOfMonth);
		}

		public string Encode()
		{
			return this.ClosingDayOfMonth.ToString(CultureInfo.InvariantCulture);
		}
	}

	[Number(101100002)]
	public class AccountBillingSettings : bdoBase
	{
		public const int KEY = 101100002;

		private readonly datAccountBillingSettings m_data = new datAccountBillingSettings();

		public AccountBillingSettings(IBusinessContext ctx) : base(ctx)
		{
		}

		public int ClosingDayOfMonth { get { return this.m_data.ClosingDayOfMonth; } }

		public override void Load()
		{
			recSysAppData rec = new boSysAppData(this.Context).Get(KEY);
			if (rec != null) this.m_data.Decode(rec.Text);
		}

		/// <summary>
		/// Billing periods close monthly on the closing day (the month's last day when the month
		/// is shorter, or when no day is set). Backward gives the latest closing date on or before
		/// the date; forward gives the closing date that ends the period holding the date.
		/// </summary>
		public DateTime CalcClosingDate(DateTime date, bool forward)
		{
			DateTime closing = this.ClosingIn(date.Year, date.Month);
			if (forward) return closing >= date.Date ? closing : this.ClosingIn(date.AddMonths(1).Year, date.AddMonths(1).Month);
			return closing <= date.Date ? closing : this.ClosingIn(date.AddMonths(-1).Year, date.AddMonths(-1).Month);
		}

		private DateTime ClosingIn(int year, int month)
		{
			int last = DateTime.DaysInMonth(year, month);
			int day = this.ClosingDayOfMonth;
			return new DateTime(year, month, day < 1 || day > last ? last : day);
		}
	}

	/// <summary>
	/// The account custom field definitions (settings entry 101100003).
	/// </summary>
	[Number(101100003)]
	public class AccountCustomFields : bdoBase
	{
		public AccountCustomFields(IBusinessContext ctx) : base(ctx)
		{
		}
	}

	/// <summary>
	/// The dunning notices printed on statements, by overdue level 0..4.
	/// </summary>
	[Number(101100011)]
	public class StatementDunningNotice : bdoBase
	{
		public const int KEY = 101100011;

		private readonly rrCustomText m_text = new rrCustomText();

		public StatementDunningNotice(IBusinessContext ctx) : base(ctx)
		{
		}

		public string Get(int level)
		{
			return this.m_text.GetText(level.ToString(CultureInfo.InvariantCulture));
		}

		public override void Load()
		{
			recSysAppData rec = new boSysAppData(this.Context).Get(KEY);
			this.m_text.Decode(rec == null ? null : rec.Data);
		}
	}

	/// <summary>
	/// The sender, subject and body of statement e-mails (records 0, 1 and 2).
	/// </summary>
	[Number(101100012)]
	public class StatementEMailSettings : bdoBase
	{
		public const int KEY = 101100012;

		public StatementEMailSettings(IBusinessContext ctx) : base(ctx)
		{
		}

		public string From { get; private set; }
		public string Subject { get; private set; }
		public string Body { get; private set; }

		/// <summary>A statement can be e-mailed once a sender and a subject are set.</summary>
		public bool IsValid { get { return !String.IsNullOrEmpty(this.From) && !String.IsNullOrEmpty(this.Subject); } }

		public override void Load()
		{
			recSysAppData[] recs = (recSysAppData[])this.Context.Proxy.Select(this.Context, typeof(aoSysAppData), null, null, ParamEncoder.EncodeKey(KEY), null);
			foreach (recSysAppData rec in recs)
			{
				if (rec.Number == 0) this.From = rec.Data;
				else if (rec.Number == 1) this.Subject = rec.Data;
				else if (rec.Number == 2) this.Body = rec.Data;
			}
		}
	}
}
