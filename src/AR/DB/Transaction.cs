using System;
using MELDADEX.APP.DB;

namespace MELDADEX.AR.DB
{
	public enum TransactionDocType
	{
		Invoice = 0,
	}

	/// <summary>
	/// A host transaction recorded in AR: the customer's balance it moved, and the receivable and
	/// payment it settles.
	/// </summary>
	[Serializable]
	public class dorTransaction : dorBase
	{
		public TransactionDocType DocumentType { get; set; }
		public int CustomerID { get; set; }
		public decimal Balance { get; set; }
		public DateTime PostingDate { get; set; }
		public int ReceivableID { get; set; }
		public int DocumentID { get; set; }
	}

	public class doTransaction
	{
		public void Insert(SqlDatabaseScope scope, dorTransaction rec)
		{
			rec.ID = scope.Insert("AR_Transaction", rec, "DocumentType", "CustomerID", "Balance", "PostingDate", "ReceivableID", "DocumentID");
		}

		/// <summary>
		/// Flags the host transaction as posted to AR.
		/// </summary>
		public static void Post(SqlDatabaseScope scope, int transactionID)
		{
			scope.Execute("UPDATE [Transaction] SET PostedToAR = 1 WHERE TransactionNumber = @id", new SqlParamValue("@id", transactionID));
		}
	}

	/// <summary>
	/// Receipt numbers of the host's orders and transactions.
	/// </summary>
	public static class doRmsV3Helper
	{
		public static int ReceiptNumberToOrderID(SqlDatabaseScope scope, string receipt)
		{
			object v = scope.ExecuteScalar("SELECT ID FROM [Order] WHERE ReceiptNumber = @r", new SqlParamValue("@r", receipt));
			return v == null ? 0 : Convert.ToInt32(v);
		}

		public static int ReceiptNumberToTransactionID(SqlDatabaseScope scope, string receipt)
		{
			object v = scope.ExecuteScalar("SELECT TransactionNumber FROM [Transaction] WHERE ReceiptNumber = @r", new SqlParamValue("@r", receipt));
			return v == null ? 0 : Convert.ToInt32(v);
		}
	}

	/// <summary>
	/// The version descriptor of the host's database.
	/// </summary>
	[Serializable]
	public class DescriptorRms
	{
		public int Number { get; set; }
	}
}
