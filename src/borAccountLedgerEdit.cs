/*
 * Edits one account ledger entry: a header record plus a collection of detail lines whose sums
 * give the entry's amounts, balances and closing date. Posting code fills a new entry from a
 * journal line and adds opening details through ProcessBalances. It can later apply, unapply or
 * reverse the entry. Each of those steps recalculates the header through CalculateTotals, and the
 * apply, unapply and reverse steps also save through the parent boAccountLedger. Reason codes are
 * looked up lazily in the parent's dictionary and cached. Once a closing date is set, CheckOpen
 * blocks changes to the comment, the hold reason and applications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;
using MELDADEX.AR.DB;
using MELDADEX.APP.Common;
using MELDADEX.AR.Common;
using MELDADEX.AR.AddIn;
using MELDADEX.APP.Core;

namespace MELDADEX.RMS.AR.BO
{
	/// <summary>
	/// Most public properties only read; their internal setters write the record and register the
	/// changed field name so the base class tracks it.
	/// </summary>
	public class borAccountLedgerEdit : borBase<dorAccountLedger>, borAccountLedgerBase, IRecord
	{
		private borAccountLedgerEditMode _mode;
		/// <summary>
		/// Owning business object; it supplies the reason code dictionary, rounding, saving and
		/// resync.
		/// </summary>
		private boAccountLedger _parent;
		private bocAccountLedgerDetailEdit _details;
		/// <summary>
		/// Lazily filled caches of the looked-up reason codes; RecordBuild and the ReasonID setter
		/// clear them when the stored ID no longer matches.
		/// </summary>
		private lorReasonCode _reasonCode;
		private lorReasonCode _holdReasonCode;
		private lorReasonCode _undoReasonCode;

		internal borAccountLedgerEdit(boAccountLedger parent)
		{
			if (parent == null) { throw new ArgumentNullException("parent"); }

			_mode = borAccountLedgerEditMode.Base;
			_parent = parent;

			// The detail collection is created before RecordInit, so HasChanges and
			// CalculateTotals have a collection even for a new entry.
			_details = new bocAccountLedgerDetailEdit(this);

			var dr = new dorAccountLedger() { RecState = DataRecState.New };
			// A new entry posts and falls due today; the date has no time part, so ClosingEntry
			// starts false.
			dr.PostingDate = DateTime.Today;
			dr.DueDate = dr.PostingDate;

			base.RecordInit(dr);
		}

		internal borAccountLedgerEdit(boAccountLedger parent, doaAccountLedger doa, borAccountLedgerEditMode mode)
		{
			if (parent == null) { throw new ArgumentNullException("parent"); }
			// A missing header record is rejected together with a missing container, since Load
			// reads both doa.REC and doa.Detail.
			if (doa == null || doa.REC == null) { throw new ArgumentNullException("record"); }

			_mode = mode;
			_parent = parent;

			this.Load(doa);
		}

		internal void Load(doaAccountLedger doa)
		{
			// Load builds a fresh detail collection from the container, while ObjectSynch reloads
			// the existing one.
			base.RecordInit(doa.REC);
			_details = new bocAccountLedgerDetailEdit(this, doa.Detail);
		}

		protected override void ObjectSynch(object dat, string key)
		{
			// ObjectSynch and ObjectExtract are inverses: one unpacks a doaAccountLedger into the
			// record and details, the other packs them back into a new container.
			var v = dat.ObjectToClass<doaAccountLedger>();
			base.RecordInit(v.REC);
			_details.Load(v.Detail);
		}

		protected override object ObjectExtract(string key)
		{
			var v = new doaAccountLedger(RecordPack());
			v.Detail = _details.PackRecords();
			return v;
		}

		public borAccountLedgerEditMode Mode { get { return _mode; } }
		public bocAccountLedgerDetailEdit Details { get { return _details; } }

		public override bool HasChanges()
		{
			// Changes made only to detail lines still count as changes to the entry.
			return base.HasChanges() || _details.HasChanges();
		}

		protected override void RecordBuild()
		{
			// A cache is dropped when the record's ID is 0 or differs from the cached code's ID.
			// For example, a cached code with ID 7 against ReasonID 9 is cleared, so the next
			// getter call looks up ID 9.
			bool reasonChanged = this._reasonCode != null
				&& (this.REC.ReasonID == 0 || this.REC.ReasonID != this._reasonCode.ID);
			if (reasonChanged) this._reasonCode = null;

			bool holdReasonChanged = this._holdReasonCode != null
				&& (this.REC.HoldReasonID == 0 || this.REC.HoldReasonID != this._holdReasonCode.ID);
			if (holdReasonChanged) this._holdReasonCode = null;

			bool undoReasonChanged = this._undoReasonCode != null
				&& (this.REC.UndoReasonID == 0 || this.REC.UndoReasonID != this._undoReasonCode.ID);
			if (undoReasonChanged) this._undoReasonCode = null;
		}

		public override int ID { get { return this.REC.ID; } }
		public DateTime LastUpdated { get { return this.REC.LastUpdated; } }

		public int CustomerID { get { return this.REC.CustomerID; }
			internal set { this.REC.CustomerID = value; this.RegisterChange("CustomerID"); } }
		public string CustomerCode { get { return base.REC.CustomerCode; } }
		public string CustomerName { get { return base.REC.CustomerName; } }

		public int AccountID { get { return this.REC.AccountID; }
			internal set { this.REC.AccountID = value; this.RegisterChange("AccountID"); } }
		public string AccountCode { get { return this.REC.AccountCode; } }
		public string AccountName { get { return this.REC.AccountName; } }

		public int StoreID { get { return this.REC.StoreID; } }

		public DateTime PostingDate { get { return this.REC.PostingDate; }
			internal set { this.REC.PostingDate = value; this.RegisterChange("PostingDate"); } }
		public DateTime DueDate { get { return this.REC.DueDate; }
			internal set { this.REC.DueDate = value; this.RegisterChange("DueDate"); } }
		public AccountLedgerType LedgerType { get { return this.REC.LedgerType; }
			internal set { this.REC.LedgerType = value; this.RegisterChange("LedgerType"); } }
		public string Reference { get { return this.REC.Reference; }
			internal set { this.REC.Reference = value; this.RegisterChange("Reference"); } }
		public string Description { get { return this.REC.Description; }
			internal set { this.REC.Description = value; this.RegisterChange("Description"); } }
		public string ExtReference { get { return this.REC.ExtReference; }
			internal set { this.REC.ExtReference = value; this.RegisterChange("ExtReference"); } }

		public int PayMethodID { get { return this.REC.PayMethodID; } }
		public int CurrencyID { get { return this.REC.CurrencyID; } }
		public double CurrencyFactor { get { return this.REC.CurrencyFactor; } }
		public bool Positive { get { return this.REC.Positive; } }
		/// <summary>
		/// The entry is open exactly while it has no closing date.
		/// </summary>
		public bool Open { get { return this.REC.ClosingDate == null ? true : false; } }
		public DateTime? ClosingDate { get { return this.REC.ClosingDate; } }
		/// <summary>
		/// True when PostingDate carries a time of day. For example, 10:30 gives true, and a date
		/// at midnight gives false.
		/// </summary>
		public bool ClosingEntry { get { return this.REC.PostingDate.Hour == 0 ? false : true; } }

		public int ReasonID { get { return this.REC.ReasonID; }
			// Clearing the cache first makes the next ReasonCode read look up the new ID.
			internal set { this._reasonCode = null; this.REC.ReasonID = value; this.RegisterChange("ReasonID"); } }
		/// <summary>
		/// When the ID is 0, the getters return an empty code and a null name without a dictionary
		/// lookup.
		/// </summary>
		public string ReasonCode { get { return this.REC.ReasonID == 0 ? string.Empty : this._ReasonCode.Code; } }
		public string ReasonName { get { return this.REC.ReasonID == 0 ? null : this._ReasonCode.Name; } }
		private lorReasonCode _ReasonCode
		{
			get
			{
				if (this._reasonCode != null) return this._reasonCode;

				this._reasonCode = _parent.CH.Dictionary.ReasonCodes[this.REC.ReasonID];

				return this._reasonCode;
			}
		}

		public int HoldReasonID { get { return this.REC.HoldReasonID; }
			set
			{
				lorReasonCode theCode = null;
				if (value != 0)
				{
					theCode = _parent.CH.Dictionary.ReasonCodes[value];
					// Only a code that exists, is valid, and has type Hold or None may be used as
					// a hold reason; anything else throws ValidationException.
					if (theCode == null || !theCode.IsValid || (theCode.Type != ReasonCodeTypeEnum.Hold && theCode.Type != ReasonCodeTypeEnum.None))
					{
						throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysRecord.Field.ID, value));
					}
				}
				this.SetHoldReason(theCode);
			} }
		public string HoldReasonCode { get { return this.REC.HoldReasonID == 0 ? string.Empty : this._HoldReasonCode.Code; }
			set
			{
				lorReasonCode theCode = null;
				// A null or empty code removes the hold reason, just as ID 0 does in HoldReasonID.
				if (!string.IsNullOrEmpty(value))
				{
					theCode = _parent.CH.Dictionary.ReasonCodes[value];
					if (theCode == null || !theCode.IsValid || (theCode.Type != ReasonCodeTypeEnum.Hold && theCode.Type != ReasonCodeTypeEnum.None))
					{
						throw new ValidationException(ResAppText.ValueInvalid(rhReasonCode.TableName, rhSysLookup.Field.Code, value));
					}
				}
				this.SetHoldReason(theCode);
			} }
		public string HoldReasonName { get { return this.REC.HoldReasonID == 0 ? null : this._HoldReasonCode.Name; } }
		private lorReasonCode _HoldReasonCode
		{
			get
			{
				if (this._holdReasonCode != null) return this._holdReasonCode;

				this._holdReasonCode = _parent.CH.Dictionary.ReasonCodes[this.REC.HoldReasonID];

				return this._holdReasonCode;
			}
		}
		private void SetHoldReason(lorReasonCode code)
		{
			// The open check comes first, so a closed entry keeps its hold reason and record
			// unchanged.
			this.CheckOpen();

			this._holdReasonCode = code;
			this.REC.HoldReasonID = (code == null ? 0 : code.ID);
			// HoldReasonCode and HoldReasonName are derived from the ID, so listeners are told
			// about them as well as the ID itself.
			base.NotifyChanges("HoldReasonCode", "HoldReasonName");
			base.RegisterChange("HoldReasonID");
		}

		public int UndoReasonID { get { return this.REC.UndoReasonID; }
			internal set { this.REC.UndoReasonID = value; this.RegisterChange("UndoReasonID"); } }
		public string UndoReasonCode { get { return this.REC.UndoReasonID == 0 ? string.Empty : this._UndoReasonCode.Code; } }
		public string UndoReasonName { get { return this.REC.UndoReasonID == 0 ? null : this._UndoReasonCode.Name; } }
		private lorReasonCode _UndoReasonCode
		{
			get
			{
				if (this._undoReasonCode != null) return this._undoReasonCode;

				this._undoReasonCode = _parent.CH.Dictionary.ReasonCodes[this.REC.UndoReasonID];

				return this._undoReasonCode;
			}
		}

		public decimal Amount { get { return this.REC.Amount; } }
		public decimal AmountLCY { get { return this.REC.AmountLCY; } }
		public decimal AmountACY { get { return this.REC.AmountACY; } }
		public decimal Balance { get { return this.REC.Balance; } }
		public decimal BalanceLCY { get { return this.REC.BalanceLCY; } }
		public decimal BalanceACY { get { return this.REC.BalanceACY; } }

		public AccountDocumentType DocumentType { get { return this.REC.DocumentType; }
			internal set { this.REC.DocumentType = value; this.RegisterChange("DocumentType"); } }
		public int DocumentID { get { return this.REC.DocumentID; }
			internal set { this.REC.DocumentID = value; this.RegisterChange("DocumentID"); } }
		/// <summary>
		/// Unlike the other internal setters, this one does not register a change.
		/// </summary>
		public int AuditEntryID { get { return this.REC.AuditEntryID; } internal set { this.REC.AuditEntryID = value; } }
		/// <summary>
		/// A DocumentID of 0 shows as an empty number, not "0".
		/// </summary>
		public string DocumentNumber { get { return this.REC.DocumentID == 0 ? string.Empty : this.REC.DocumentID.ToString(); } }

		public AccountLinkType LinkType { get { return this.REC.LinkType; }
			internal set { this.REC.LinkType = value; this.RegisterChange("LinkType"); } }
		public int LinkID { get { return this.REC.LinkID; }
			internal set { this.REC.LinkID = value; this.RegisterChange("LinkID"); } }
		public string LinkNumber { get { return this.REC.LinkCode; } }

		/// <summary>
		/// Comments can be changed only while the entry is open.
		/// </summary>
		public string Comment { get { return this.REC.Comment; } set { this.CheckOpen(); this.REC.Comment = value; this.RegisterChange("Comment"); } }

		private void CheckOpen()
		{
			if (this.REC.ClosingDate == null) return;
			throw new ValidationException(ResArText.Text("VAL_LEDGERE_OPEN"));
		}

		internal void CheckBalanceRounded()
		{
			// Passes only when the parent's rounding leaves BalanceACY unchanged; otherwise the
			// message carries the entry ID.
			if (this._parent.RoundAmount(this.REC.BalanceACY) == this.REC.BalanceACY) return;
			throw new ValidationException(ResArText.Text("VAL_LEDGERE_ROUND", this.REC.ID));
		}

		protected override void RecordBeforeUpdate()
		{
			// A ledger entry cannot be saved without both a customer and an account.
			if (this.REC.CustomerID == 0) { throw new ValidationException(ResAppText.ValueRequired(rhAccountLedger.TableName, rhAccountLedger.Field.CustomerID)); }
			if (this.REC.AccountID == 0) { throw new ValidationException(ResAppText.ValueRequired(rhAccountLedger.TableName, rhAccountLedger.Field.AccountID)); }
		}

		public void Update() { _parent.UpdateRecord(this); }
		public bool Resync() { return this._parent.Resync(this); }

		/// <summary>
		/// Marks the entry as changed by the posting under way, so that its audit entry is saved
		/// with it.
		/// </summary>
		internal void LogCreatePosted() { base.RegisterChange(null); }

		/// <summary>
		/// Gets the ledger business object for the context from ObjectFactory and opens entry ID
		/// for editing through it.
		/// </summary>
		public static borAccountLedgerEdit Edit(IBusinessContext ctx, int ID) { return ((boAccountLedger)ObjectFactory.GetObject(typeof(boAccountLedger), ctx)).Edit(ID); }

		internal void ProcessJournalLine(dorAccountJournal journal,
			dorAccountJournalBatch batch,
			dorAccountJournalPayment payment,
			DateTime postingDate)
		{
			// Fields are written straight to the record, bypassing the setters' validation and
			// per-field change registration; the single RegisterChange(null) at the end marks the
			// record as changed.
			this.REC.CustomerID = journal.CustomerID;
			this.REC.AccountID = journal.AccountID;
			this.REC.StoreID = journal.StoreID;
			this.REC.PostingDate = postingDate;
			this.REC.DueDate = journal.DueDate;
			this.REC.LedgerType = journal.LedgerType;
			this.REC.Reference = journal.Reference;
			this.REC.Description = journal.Description;

			this.REC.CurrencyID = journal.CurrencyID;
			this.REC.CurrencyFactor = journal.CurrencyFactor;
			this.REC.ReasonID = journal.ReasonID;
			this.REC.HoldReasonID = journal.HoldReasonID;
			this.REC.LinkType = journal.LinkType;
			this.REC.LinkID = journal.LinkID;

			this.REC.PayMethodID = journal.PayMethodID;
			this.REC.Comment = journal.Comment;

			// Batch data, when given, supplies the transaction and document fields. Payment data
			// then overrides the due date, and also the reference and description where those are
			// non-empty.
			if (batch != null)
			{
				this.REC.TransactionID = batch.ID;
				this.REC.DocumentType = batch.DocumentType;
				this.REC.DocumentID = batch.DocumentID;
				this.REC.ExtReference = batch.ExtReference;
			}

			if (payment != null)
			{
				this.REC.DueDate = payment.DueDate;
				if (!string.IsNullOrEmpty(payment.Reference)) { this.REC.Reference = payment.Reference; }
				if (!string.IsNullOrEmpty(payment.Description)) { this.REC.Description = payment.Description; }
			}

			base.RegisterChange(null);
		}

		internal void ProcessBalances(decimal amount,
			decimal amountLCY,
			decimal amountACY)
		{
			// A zero ACY amount requires zero amount and LCY amount. For example, 0 / 0.01 / 0
			// throws for AmountLCY.
			if (amountACY == decimal.Zero)
			{
				if (amount != decimal.Zero) { throw new ValidationException(ResAppText.ValueMust("Amount", 0, rhAccountLedger.TableName, "ID", this.REC.ID)); }
				if (amountLCY != decimal.Zero) { throw new ValidationException(ResAppText.ValueMust("AmountLCY", 0, rhAccountLedger.TableName, "ID", this.REC.ID)); }
			}

			this.REC.Positive = amount > decimal.Zero;
			// The single opening detail carries the whole amount, flagged true.
			this.Details.AddOpening(true, amount, amountLCY, amountACY);

			this.CalculateTotals();
		}

		internal void ProcessBalances(decimal amount,
			decimal amountLCY,
			decimal amountACY,
			decimal totalAmount,
			decimal totalAmountLCY,
			decimal totalAmountACY)
		{
			// The part and the total in ACY must not have opposite signs, because their product
			// must not be negative. For example, 60 against -100 throws.
			if (amountACY != decimal.Zero
				&& (amountACY * totalAmountACY) < decimal.Zero)
			{
				throw new ValidationException(ResAppText.ValueMustSameSign(rhAccountLedger.Field.Balance, rhAccountLedger.Field.Amount));
			}

			// The rest is the total minus this entry's part. For example, total 100/100/100 with
			// part 60/60/60 leaves 40/40/40, which becomes a second opening detail flagged false.
			decimal restAmount = totalAmount - amount;
			decimal restAmountLCY = totalAmountLCY - amountLCY;
			decimal restAmountACY = totalAmountACY - amountACY;
			if (restAmountACY == decimal.Zero)
			{
				if (restAmount != decimal.Zero) { throw new ValidationException(ResAppText.ValueMust("Amount", 0, rhAccountLedger.TableName, "ID", this.REC.ID)); }
				if (restAmountLCY != decimal.Zero) { throw new ValidationException(ResAppText.ValueMust("AmountLCY", 0, rhAccountLedger.TableName, "ID", this.REC.ID)); }
			}

			this.REC.Positive = amount > decimal.Zero;
			this.Details.AddOpening(true, amount, amountLCY, amountACY);

			if (restAmount != decimal.Zero || restAmountLCY != decimal.Zero || restAmountACY != decimal.Zero) this.Details.AddOpening(false, restAmount, restAmountLCY, restAmountACY);

			this.CalculateTotals();
		}

		internal int ApplyLedgerToJournal(DateTime postingDate,
			string description,
			decimal amount,
			decimal amountLCY,
			decimal amountACY)
		{
			this.CheckOpen();

			// When the ACY amount exactly cancels Balance, amount must equal -Balance and
			// amountLCY must equal -BalanceLCY. For example, Balance 50 with amountACY -50
			// requires amount -50.
			if (this.REC.Balance + amountACY == decimal.Zero)
			{
				if (amount != (-this.REC.Balance))
				{
					throw new ValidationException(ResAppText.ValueMust("Amount", 0, rhAccountLedger.TableName, "ID", this.REC.ID));
				}
				if (amountLCY != (-this.REC.BalanceLCY))
				{
					throw new ValidationException(ResAppText.ValueMust("AmountLCY", 0, rhAccountLedger.TableName, "ID", this.REC.ID));
				}
			}

			borAccountLedgerDetailEdit applicationLine = this.Details.AddApplication(postingDate, description, amount, amountLCY, amountACY, 0, decimal.Zero);
			this.CalculateTotals();

			// The entry is saved here, and the ID is read from the application line after the
			// save.
			this._parent.UpdateRecord(this);

			return applicationLine.ID;
		}

		internal void UpdateApplication(borAccountLedgerEdit source,
			DateTime postingDate,
			string description,
			decimal amount,
			decimal amountLCY,
			decimal amountACY,
			int entryID)
		{
			this.CheckOpen();

			decimal lineAmount = amount;
			decimal lineAmountLCY = amountLCY;
			decimal closingAmountLCY = 0;
			if (this.REC.Balance + amountACY == decimal.Zero)
			{
				if (lineAmount != (-this.REC.Balance))
				{
					throw new ValidationException(ResAppText.ValueMust("Amount", 0, rhAccountLedger.TableName, "ID", this.REC.ID));
				}
				if ((lineAmountLCY + closingAmountLCY) != (-this.REC.BalanceLCY))
				{
					throw new ValidationException(ResAppText.ValueMust("AmountLCY", 0, rhAccountLedger.TableName, "ID", this.REC.ID));
				}
			}

			// The same offset check as in ApplyLedgerToJournal runs first. The application line
			// also records entryID and the original amount.
			this.Details.AddApplication(postingDate, description, lineAmount, lineAmountLCY, amountACY, entryID, amount);

			if (closingAmountLCY != decimal.Zero) this.Details.AddClosing(postingDate, description, closingAmountLCY, entryID);
			this.CalculateTotals();

			this._parent.UpdateRecord(this);
		}

		internal decimal UnapplyDetail(DateTime postingDate,
			string description,
			int detailID,
			int reasonID)
		{
			decimal oldBalanceACY = this.REC.BalanceACY;

			borAccountLedgerDetailEdit d = this.Details.Get(detailID);
			// Only a detail that exists and has not been unapplied yet is unapplied; otherwise
			// only totals are recalculated and the entry saved.
			if (d != null && d.UnapplyEntryID == 0) this.Details.Unapply(d, postingDate, description, reasonID);

			this.CalculateTotals();

			this._parent.UpdateRecord(this);

			// Returns the drop in BalanceACY. For example, a balance that goes from 20 to 60
			// returns -40.
			return oldBalanceACY - this.REC.BalanceACY;
		}

		internal decimal UnapplyAppliedDetails(borAccountLedgerEdit source,
			DateTime postingDate,
			string description,
			int appliedEntryID,
			int reasonID)
		{
			decimal oldBalanceACY = this.REC.BalanceACY;

			// ToList takes the matching details first, so the loop does not enumerate the
			// collection that Unapply works on.
			List<borAccountLedgerDetailEdit> theDetails = this.Details.Where(d => d.AppliedEntryID == appliedEntryID && d.UnapplyEntryID == 0).ToList();
			foreach (borAccountLedgerDetailEdit d in theDetails)
			{
				this.Details.Unapply(d, postingDate, description, reasonID);
			}

			this.CalculateTotals();

			this._parent.UpdateRecord(this);

			return oldBalanceACY - this.REC.BalanceACY;
		}

		public void TestUndo()
		{
			// Throws while any Undone detail has not itself been unapplied, so a reversal cannot
			// be stacked on one that is still in effect.
			var chk = this.Details.FirstOrDefault(d => d.DetailType == AccountLedgerDetailType.Undone && d.UnapplyEntryID == 0);
			if (chk != null)
			{
				throw new ValidationException(ResArText.Text("VAL_LEDGERE_UNDO"));
			}
		}

		internal void ReverseJournalLine(DateTime postingDate,
			string description,
			int undoReasonID)
		{
			this.TestUndo();

			// This goes through the setter, so the undo reason ID is registered as a change.
			this.UndoReasonID = undoReasonID;

			this.Details.AddUndone(postingDate, description);
			this.CalculateTotals();

			this._parent.UpdateRecord(this);
		}

		private void CalculateTotals()
		{
			decimal Amount = 0;
			decimal AmountLCY = 0;
			decimal AmountACY = 0;
			decimal Balance = 0;
			decimal BalanceLCY = 0;
			decimal BalanceACY = 0;
			DateTime? ClosingDate = null;

			// Amount totals only Invoice, Payment and Closing details, while Balance totals every
			// detail. For example, an Invoice of 100 plus a detail of another type of -40 gives
			// Amount 100 and Balance 60.
			foreach (borAccountLedgerDetailEdit d in this.Details)
			{
				if (d.DetailType == AccountLedgerDetailType.Invoice
					|| d.DetailType == AccountLedgerDetailType.Payment
					|| d.DetailType == AccountLedgerDetailType.Closing)
				{
					Amount += d.Amount;
					AmountLCY += d.AmountLCY;
					AmountACY += d.AmountACY;
				}

				Balance += d.Amount;
				BalanceLCY += d.AmountLCY;
				BalanceACY += d.AmountACY;
				// This tracks the latest posting date among all details, which becomes the closing
				// date if the entry is paid off.
				if (ClosingDate == null || ClosingDate.Value < d.PostingDate) ClosingDate = d.PostingDate;
			}

			this.REC.Amount = Amount;
			this.REC.AmountLCY = AmountLCY;
			this.REC.AmountACY = AmountACY;
			this.REC.Balance = Balance;
			this.REC.BalanceLCY = BalanceLCY;
			this.REC.BalanceACY = BalanceACY;

			if (this.REC.BalanceACY == decimal.Zero)	// paid
			{
				// SetHoldReason runs before ClosingDate is assigned, so its open check sees the
				// closing date from before this recalculation.
				this.SetHoldReason(null);
				this.REC.ClosingDate = ClosingDate;
			}
			else
			{
				// Any non-zero ACY balance reopens the entry by clearing the closing date.
				this.REC.ClosingDate = null;
			}

			this.RegisterChange("ClosingDate");
		}
	}
}
