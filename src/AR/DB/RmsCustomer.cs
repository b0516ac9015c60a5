using System;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	/// <summary>
	/// What the add-in writes into the host's customers. A customer is keyed by its SyncGuid when
	/// the key is a Guid, else by its AutoID on an RMS database and by its ID on any other.
	/// </summary>
	public static class doRmsCustomer
	{
		/// <summary>
		/// The column an int customer key is matched against.
		/// </summary>
		internal static string KeyColumn
		{
			get { return AppSettings.Database.DatabaseType == DatabaseType.RMS ? "AutoID" : "ID"; }
		}

		/// <summary>
		/// Makes the store customer of the SyncGuid from the account's data, unless it exists.
		/// </summary>
		public static void InsertIfNotExistCustomer(SqlDatabaseScope scope, object syncGuid, int storeID, dorAccount account)
		{
			scope.Execute("INSERT INTO Customer (SyncGuid, StoreID, AccountNumber, Title, FirstName, LastName, Company, Address1, Address2, "
				+ "City, State, Zip, Country, Phone, Fax, EMail) SELECT @g, @store, @no, @title, @first, @last, @company, @a1, @a2, @city, "
				+ "@state, @zip, @country, @phone, @fax, @email WHERE NOT EXISTS (SELECT 1 FROM Customer WHERE SyncGuid = @g)",
				new SqlParamValue("@g", syncGuid), new SqlParamValue("@store", storeID), new SqlParamValue("@no", account.Number),
				new SqlParamValue("@title", account.DetailName.Title), new SqlParamValue("@first", account.DetailName.First),
				new SqlParamValue("@last", account.DetailName.Last), new SqlParamValue("@company", account.Company),
				new SqlParamValue("@a1", account.Address.Address1), new SqlParamValue("@a2", account.Address.Address2),
				new SqlParamValue("@city", account.Address.City), new SqlParamValue("@state", account.Address.State),
				new SqlParamValue("@zip", account.Address.Zip), new SqlParamValue("@country", account.Address.Country),
				new SqlParamValue("@phone", account.Address.Phone), new SqlParamValue("@fax", account.Address.Fax),
				new SqlParamValue("@email", account.Address.EMail));
		}

		/// <summary>
		/// Writes the account number into the customer's custom text field customField (1..5).
		/// </summary>
		public static void LinkAccount(SqlDatabaseScope scope, object customerKey, string number, int customField)
		{
			scope.Execute(String.Format("UPDATE Customer SET CustomText{0} = @no WHERE {1} = @key", customField,
				customerKey is Guid ? "SyncGuid" : KeyColumn), new SqlParamValue("@no", number), new SqlParamValue("@key", customerKey));
		}

		/// <summary>
		/// The customer's account number, or null.
		/// </summary>
		public static string GetAccount(SqlDatabaseScope scope, int customerID)
		{
			return (string)scope.ExecuteScalar(String.Format("SELECT AccountNumber FROM Customer WHERE {0} = @id", KeyColumn), new SqlParamValue("@id", customerID));
		}

		/// <summary>
		/// Adds the amount to the customer's balance.
		/// </summary>
		public static void AdjustBalance(SqlDatabaseScope scope, int customerID, decimal amount, DateTime date)
		{
			scope.Execute("UPDATE Customer SET Balance = Balance + @amount, LastUpdated = @date WHERE ID = @id",
				new SqlParamValue("@amount", amount), new SqlParamValue("@date", date), new SqlParamValue("@id", customerID));
		}

		/// <summary>
		/// Closes the customer's balance as of the date: it is zero from then on.
		/// </summary>
		public static void CloseBalance(SqlDatabaseScope scope, int customerKey, DateTime date)
		{
			scope.Execute(String.Format("UPDATE Customer SET Balance = 0, LastUpdated = @date WHERE {0} = @key", KeyColumn),
				new SqlParamValue("@date", date), new SqlParamValue("@key", customerKey));
		}

		public static void DeleteReceivable(SqlDatabaseScope scope, int receivableID)
		{
			scope.Execute("DELETE FROM AccountReceivable WHERE ID = @id", new SqlParamValue("@id", receivableID));
		}

		/// <summary>
		/// Marks the payment as posted to AR.
		/// </summary>
		public static void MarkPayment(SqlDatabaseScope scope, int paymentID)
		{
			scope.Execute("UPDATE Payment SET PostedToAR = 1 WHERE ID = @id", new SqlParamValue("@id", paymentID));
		}

		/// <summary>
		/// Takes the amount posted to AR out of the payment; a payment taken out whole is deleted.
		/// </summary>
		public static void DeletePayment(SqlDatabaseScope scope, int paymentID, decimal amount)
		{
			scope.Execute("UPDATE Payment SET Amount = Amount - ABS(@amount) WHERE ID = @id", new SqlParamValue("@amount", amount), new SqlParamValue("@id", paymentID));
			scope.Execute("DELETE FROM Payment WHERE ID = @id AND Amount = 0", new SqlParamValue("@id", paymentID));
		}
	}
}
