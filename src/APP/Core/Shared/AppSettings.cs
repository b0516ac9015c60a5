namespace MELDADEX.APP.Core.Shared
{
	/// <summary>
	/// The application's settings; a context opens the database named here.
	/// </summary>
	public static class AppSettings
	{
		public static DatabaseSettings Database { get; set; } = new DatabaseSettings();

		/// <summary>
		/// The application's core settings.
		/// </summary>
		public static CoreSettings Core { get; set; } = new CoreSettings();

		/// <summary>
		/// The settings of the host's mailer.
		/// </summary>
		public static CommunicationSettings Communication { get; set; } = new CommunicationSettings();
	}

	public class CommunicationSettings
	{
		public SmtpSettings Smtp { get; } = new SmtpSettings();
	}

	/// <summary>
	/// The mail server the host's mailer sends through.
	/// </summary>
	public class SmtpSettings
	{
		public string Host { get; set; }
		public int Port { get; set; } = 25;

		/// <summary>A server is named.</summary>
		public bool IsValid { get { return !string.IsNullOrEmpty(this.Host) && this.Port > 0; } }
	}

	public class CoreSettings
	{
		public GeneralSettings General { get; } = new GeneralSettings();
	}

	public class GeneralSettings
	{
		public RoundingSettings Rounding { get; } = new RoundingSettings();
	}

	public class RoundingSettings
	{
		/// <summary>The decimals amounts are rounded to.</summary>
		public int Amount { get; set; } = 2;
	}

	public class DatabaseSettings
	{
		/// <summary>
		/// The connection string of the database.
		/// </summary>
		public string ConnectionString { get; set; }

		/// <summary>
		/// The kind of host database; it chooses which customer key an account link holds. The
		/// default (0) is none of the named kinds, so links hold the customer's ID.
		/// </summary>
		public Contracts.DatabaseType DatabaseType { get; set; }
	}

	/// <summary>
	/// The session's settings: the store it works for.
	/// </summary>
	public static class ApplicationSession
	{
		public static SessionConfiguration Configuration { get; set; } = new SessionConfiguration();
	}

	public class SessionConfiguration
	{
		public int StoreID { get; set; }
	}
}

namespace MELDADEX.APP.Core.Shared.Contracts
{
	/// <summary>
	/// The kinds of host database. SqlServer and RMS name the same kind.
	/// </summary>
	public enum DatabaseType
	{
		MSSQL = 1,
		RMS = 2, SqlServer = RMS,
		SqlClient = 3,
	}
}
