/*
 * Gathers the details of one customer account entry, either a payment or an invoice, and finds the
 * customer account it belongs to. Init stores the posting date, the amount and balance signed by
 * document type, and the order id. ResolveCustomer then reads the stored customer id, loads that
 * customer, wraps it as a link contact, finds its account and follows a billing account when one
 * is set. The properties return the stored values and, once resolved, the account and contact
 * details, so Init must run before ResolveCustomer.
 */
namespace MELDADEX.RMS.AR.BO {
  #region Using Directives

  using MELDADEX.APP.BO;
  using MELDADEX.APP.Common;
  using MELDADEX.APP.Core;
  using MELDADEX.AR.AddIn;
  using MELDADEX.AR.Common;
  using MELDADEX.AR.DB;
  using MELDADEX.RMS.BO;
  using MELDADEX.RMS.Common;

  using System;
  using System.Data.SqlTypes;

  #endregion

  public class boAccountTransaction : boBaseObject {
    #region Contructors
    /// <summary>
    /// Contact and accounts start null, so CustomerResolved stays false and the contact properties
    /// return their defaults until ResolveCustomer finds an account.
    /// </summary>
    public boAccountTransaction(IBusinessContext ctx, Int32 storeID ) : base( ctx ) {
      this.CH = new ContextHelper( this.Context );
      this.ACCOUNT = new boAccount( this.Context );
      this.storeId = storeID;
      this.contact = null;
      this.customerAccount = null;
      this.account = null;
    }
		#endregion

    #region Public Methods
    public void Init( Object customerid, DateTime? postingDate, Boolean payment, Decimal amount, Decimal balance, Int32 optOrderID ) {
      // A missing date falls back to the context's current date; dates earlier than the smallest
      // SQL datetime value are rejected because the database could not store them.
      if ( postingDate == null ) postingDate = SystemInfo.GetCurrentDate( this.Context );
      if ( postingDate < SqlDateTime.MinValue.Value ) throw new ValidationException( ResAppText.ValueInvalid( rhAccountJournal.Field.PostingDate ) );

      this.customerId = customerid;
      this.postingDate = postingDate.Value;
      this.documentType = payment ? AccountDocumentType.Payment : AccountDocumentType.Invoice;
      // Payments are stored negated: Init(id, d, true, 50, 20, 0) gives Amount -50 and Balance
      // -20, while the same call with payment false keeps +50 and +20.
      this.amount = payment ? -amount : amount;
      this.balance = payment ? -balance : balance;
      this.orderId = optOrderID;
    }

    /// <returns>Resolved</returns>
    public Boolean ResolveCustomer() {
      // Earlier results are cleared first, so a lookup that throws leaves no previous customer's
      // contact or accounts behind.
      this.contact = null;
      this.customerAccount = null;
      this.account = null;

      // customerId may hold an Int32 or a Guid; zero and Guid.Empty both count as no id, while
      // values of other types pass this check.
      if ( ( this.customerId is Int32 && this.customerId == 0 ) || ( this.customerId is Guid && this.customerId == Guid.Empty ) ) throw new ValidationException( ResAppText.ValueRequired( rhCustomer.TableName, rhSysRecord.Field.ID ) );

      borCustomer customer = borCustomer.Get( this.Context, this.customerId, borCustomerViewMode.Base );

      if ( customer == null ) throw new ValidationException( ResAppText.ValueNotExist( rhCustomer.TableName, rhSysRecord.Field.ID, this.customerId ) );

      this.contact = new AccountLinkCustomer( customer, this.CH.Settings.Account.CustomField );

      // A Guid id is passed on as given; otherwise the contact's integer ID is used for the
      // account lookup.
      this.customerAccount = this.ACCOUNT.GetFor( type: this.contact.LinkType, ID: ( this.customerId is Guid ) ? this.customerId : (Object)this.contact.ID, mode: borAccountViewMode.Base );

      // When the customer's account names a billing account, ArAccount becomes that account while
      // ArCustomer keeps the customer's own; with no customer account, both stay null.
      if ( this.customerAccount != null && this.customerAccount.BillingAccount != 0 ) {
        this.account = this.ACCOUNT.Get( this.customerAccount.BillingAccount, borAccountViewMode.Base );
      } else {
        this.account = this.customerAccount;
      }

      // True only when an account was found, including the billing account; a missing customer
      // throws rather than returning false.
      return CustomerResolved;
    }
    #endregion

    #region Properties
    #region Context
    public readonly ContextHelper CH;
    public readonly boAccount ACCOUNT;
    #endregion

    public Int32 StoreID { get { return this.storeId; } }

    #region Account
    public Boolean CustomerResolved { get { return this.account != null; } }

    /// <summary>
    /// Valid only when the id was given as an Int32; for a Guid id the cast fails.
    /// </summary>
    public Int32 CustomerID { get { return (Int32)this.customerId; } }
    public DateTime PostingDate { get { return this.postingDate; } }
    public AccountDocumentType DocumentType { get { return this.documentType; } }
    public Decimal Amount { get { return this.amount; } }
    public Decimal Balance { get { return this.balance; } }
    public Int32 OpticalOrderID { get { return this.orderId; } }

    public borAccount ArCustomer { get { return this.customerAccount; } }
    public borAccount ArAccount { get { return this.account; } }
    #endregion

    #region Contact
    public AccountLinkType LinkType { get { return this.contact == null ? AccountLinkType.None : this.contact.LinkType; } }
    public Int32 LinkID { get { return this.contact == null ? 0 : this.contact.ID; } }

    public IAccountLinkContact RmsContact { get { return this.contact; } }

    /// <summary>
    /// Unlike the other contact properties, the code falls back to an empty string rather than
    /// null.
    /// </summary>
    public String RmsContactCode { get { return this.contact == null ? string.Empty : this.contact.Number; } }
    public String RmsContactName { get { return this.contact == null ? null : this.contact.DisplayName; } }
    public String RmsContactCompany { get { return this.contact == null ? null : this.contact.Company; } }
    public String RmsContactFullName { get { return this.contact == null ? null : this.contact.FullName; } }

    public String RmsContactAddress1 { get { return this.contact == null ? null : this.contact.Address.Address1; } }
    public String RmsContactAddress2 { get { return this.contact == null ? null : this.contact.Address.Address2; } }
    public String RmsContactCity { get { return this.contact == null ? null : this.contact.Address.City; } }
    public String RmsContactState { get { return this.contact == null ? null : this.contact.Address.State; } }
    public String RmsContactZip { get { return this.contact == null ? null : this.contact.Address.Zip; } }
    public String RmsContactCountry { get { return this.contact == null ? null : this.contact.Address.Country; } }
    public String RmsContactPhone { get { return this.contact == null ? null : this.contact.Address.Phone; } }
    public String RmsContactMobile { get { return this.contact == null ? null : this.contact.Address.Mobile; } }
    public String RmsContactFax { get { return this.contact == null ? null : this.contact.Address.Fax; } }
    public String RmsContactEMail { get { return this.contact == null ? null : this.contact.Address.EMail; } }
    public String RmsContactHomePage { get { return this.contact == null ? null : this.contact.Address.HomePage; } }
    #endregion
    #endregion

    #region Fields
    private IAccountLinkContact contact;

    private borAccount customerAccount;
    private borAccount account;
    /// <summary>
    /// Held as dynamic so Init can take an integer or Guid id, with the comparisons in
    /// ResolveCustomer bound at run time.
    /// </summary>
    private dynamic customerId;
    private AccountDocumentType documentType;
    private DateTime postingDate;
    private Decimal amount;
    private Decimal balance;
    private Int32 orderId;
    private Int32 storeId;
    #endregion
  }
}
