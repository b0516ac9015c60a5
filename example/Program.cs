/*
 * Sets up an accounts-receivable database, either a new file or the one named on the command line,
 * and points the global settings at it. It then opens one business context and runs two jobs in
 * order. The first seeds reason codes when there are none and lists them. The second makes account
 * EX-1 if it is missing, posts a charge and a payment to it, and prints the balances.
 */
using System;
using System.IO;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using MELDADEX.AR.AddIn;
using MELDADEX.AR.DB;
using MELDADEX.RMS.AR.BO;

// The library's example: a new database (or the one named on the command line), a context for a
// user holding all rights at store 1, and the jobs run through the library's public classes.
namespace MELDADEX.RMS.AR.Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Without an argument, the timestamp, down to the second, gives each run a fresh file
			// name, so the else branch of the next line creates the database.
			string file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ar-example-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".db");
			string cs = File.Exists(file) ? "Data Source=" + file : SqlDatabase.Create(file);
			// This must come before the BusinessContext below is made, because its constructor
			// reads AppSettings.Database.ConnectionString to open the database.
			AppSettings.Database = new DatabaseSettings { ConnectionString = cs };
			ApplicationSession.Configuration = new SessionConfiguration { StoreID = 1 };
			Console.WriteLine("Database: " + file);

			using (BusinessContext ctx = new BusinessContext(new UserAccess(1, UserAccess.AllRights)))
			{
				ReasonCodes(ctx);
				ChargeAndPayment(ctx);
			}
			return 0;
		}

		private static void ReasonCodes(BusinessContext ctx)
		{
			boReasonCodeList list = new boReasonCodeList(ctx);
			list.Load(0);
			if (list.Count == 0)
			{
				AddReason(list, "HOLD", "Disputed charge", ReasonCodeTypeEnum.Hold);
				AddReason(list, "ADJ", "Price adjustment", ReasonCodeTypeEnum.Adjustment);
				AddReason(list, "UNDO", "Posted in error", ReasonCodeTypeEnum.Undo);
				AddReason(list, "OTHER", "Other reason", ReasonCodeTypeEnum.Blank);
				// Reads the list again after the adds, so the loop below prints the codes that
				// were just saved.
				list.Load(0);
			}
			Console.WriteLine("Reason codes:");
			foreach (borReasonCode rc in list)
				Console.WriteLine("  {0,-6} {1,-20} {2}", rc.Code, rc.Name, rc.Type);
			Console.Write("Codes for a hold:");
			// The context loads this lookup once, on its first Get, and then keeps it. Here that
			// first load comes after any adds above, so the new Hold code is included.
			foreach (lorReasonCode rc in ctx.Dictionary.Get<loReasonCode>().Select(ReasonCodeTypeEnum.Hold))
				Console.Write(" " + rc.Code);
			Console.WriteLine();
		}

		private static void ChargeAndPayment(BusinessContext ctx)
		{
			boAccount accounts = new boAccount(ctx);
			borAccount account = accounts.Get("EX-1", true, borAccountViewMode.Base);
			if (account == null)
			{
				borAccountEdit edit = accounts.Init();
				edit.Number = "EX-1";
				edit.Type = AccountType.Individual;
				edit.SetName(null, "Jane", null, "Example", null);
				edit.CreditLimit = 500m;
				edit.Update();
				Console.WriteLine("Made account {0} {1} (ID {2})", edit.Number, edit.Name, edit.ID);
				// Reads back the saved account by its new ID, so the code below works with a
				// stored record.
				account = accounts.Get(edit.ID, borAccountViewMode.Base);
			}
			boAccountJournal journal = new boAccountJournal(ctx, 1);
			Console.WriteLine("Posted charge of 120.00 as ledger entry {0}", PostLine(journal, account.ID, AccountLedgerType.Invoice, 120m, "Invoice 1001"));
			// The payment is posted as a negative amount, against the positive amount of the
			// charge.
			Console.WriteLine("Posted payment of 45.50 as ledger entry {0}", PostLine(journal, account.ID, AccountLedgerType.Standard, -45.50m, "Cheque 77"));
			// Reads the account again in Full mode after both posts, so the balances printed below
			// are read after them.
			account = accounts.Get(account.ID, borAccountViewMode.Full);
			Console.WriteLine("Account {0}: balance {1:0.00}, balance due {2:0.00}, available credit {3:0.00}",
				account.Number, account.Balance, account.BalanceDue, account.AvailableCredit);
		}

		private static int PostLine(boAccountJournal journal, int accountID, AccountLedgerType type, decimal amount, string reference)
		{
			borAccountJournal line = journal.Init();
			line.CustomerID = accountID;
			line.LedgerType = type;
			line.Amount = amount;
			line.Reference = reference;
			return line.Post();
		}

		private static void AddReason(boReasonCodeList list, string code, string name, ReasonCodeTypeEnum type)
		{
			borReasonCode rc = list.Init();
			rc.Code = code;
			rc.Name = name;
			rc.Type = type;
			rc.Update();
			Console.WriteLine("Made reason code {0} (ID {1})", rc.Code, rc.ID);
		}
	}
}
