namespace MELDADEX.APP.Core.Shared
{
	/// <summary>
	/// The application's settings; a context opens the database named here.
	/// </summary>
	public static class AppSettings
	{
		public static DatabaseSettings Database { get; set; } = new DatabaseSettings();
	}

	public class DatabaseSettings
	{
		/// <summary>
		/// The connection string of the database.
		/// </summary>
		public string ConnectionString { get; set; }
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
