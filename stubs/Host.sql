-- Stand-in for the point-of-sale host program's own tables (and the optical module's), which
-- belong to other programs: their plainest schema, with the columns this library reads or writes.

CREATE TABLE Tender (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Code TEXT COLLATE NOCASE,
	Description TEXT,
	Inactive INTEGER NOT NULL DEFAULT 0,
	Type INTEGER NOT NULL DEFAULT 0
);

-- Customers. An account link keys a customer by its AutoID on RMS and its ID otherwise, or by its
-- SyncGuid when linked by a Guid; one of the custom texts may hold the AR account number.
CREATE TABLE Customer (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	AutoID INTEGER NOT NULL DEFAULT 0,
	SyncGuid TEXT COLLATE NOCASE,
	AccountNumber TEXT COLLATE NOCASE,
	Title TEXT,
	FirstName TEXT,
	LastName TEXT,
	Company TEXT,
	Address1 TEXT,
	Address2 TEXT,
	City TEXT,
	State TEXT,
	Zip TEXT,
	Country TEXT,
	Phone TEXT,
	Fax TEXT,
	EMail TEXT,
	StoreID INTEGER NOT NULL DEFAULT 0,
	CustomText1 TEXT,
	CustomText2 TEXT,
	CustomText3 TEXT,
	CustomText4 TEXT,
	CustomText5 TEXT,
	Balance NUMERIC NOT NULL DEFAULT 0,
	LastUpdated TEXT
);

CREATE TABLE AccountReceivable (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	CustomerID INTEGER NOT NULL,
	StoreID INTEGER NOT NULL DEFAULT 0,
	Balance NUMERIC NOT NULL DEFAULT 0
);

CREATE TABLE AccountReceivableHistory (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	StoreID INTEGER NOT NULL DEFAULT 0,
	AccountReceivableID INTEGER NOT NULL,
	Amount NUMERIC NOT NULL DEFAULT 0,
	Comment TEXT,
	Date TEXT,
	HistoryType INTEGER NOT NULL DEFAULT 0
);

-- The tender lines of sales; a line charged to an account is posted to AR.
CREATE TABLE Payment (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	CustomerID INTEGER NOT NULL DEFAULT 0,
	Amount NUMERIC NOT NULL DEFAULT 0,
	PostedToAR INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE [Order] (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	ReceiptNumber TEXT
);

CREATE TABLE [Transaction] (
	TransactionNumber INTEGER PRIMARY KEY AUTOINCREMENT,
	ReceiptNumber TEXT,
	PostedToAR INTEGER NOT NULL DEFAULT 0
);

-- The lines of the sales transactions.
CREATE TABLE TransactionEntry (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	TransactionNumber INTEGER NOT NULL,
	ItemID INTEGER NOT NULL DEFAULT 0,
	Quantity REAL NOT NULL DEFAULT 0,
	Price NUMERIC NOT NULL DEFAULT 0,
	SalesTax NUMERIC NOT NULL DEFAULT 0
);

-- The version of the host's database schema (below 3: the older layout).
CREATE TABLE DescriptorRms (
	Number INTEGER NOT NULL
);
INSERT INTO DescriptorRms (Number) VALUES (3);

-- The optical module: the configuration table only marks it as installed.
CREATE TABLE RROPT_Configuration (
	ID INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE RROPT_ContactDetail (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	AccountNumber TEXT COLLATE NOCASE,
	Name TEXT,
	Title TEXT,
	First TEXT,
	Middle TEXT,
	Last TEXT,
	Suffix TEXT,
	JobTitle TEXT,
	Company TEXT,
	Address1 TEXT,
	Address2 TEXT,
	City TEXT,
	State TEXT,
	Zip TEXT,
	Country TEXT,
	Phone TEXT,
	Mobile TEXT,
	Fax TEXT,
	EMail TEXT,
	HomePage TEXT,
	LastUpdated TEXT
);

-- Optical orders: each entry is for a patient; a patient has insurances with insurers.
CREATE TABLE RROPT_Order (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	OrderNumber INTEGER NOT NULL
);

CREATE TABLE RROPT_OrderEntry (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	OrderID INTEGER NOT NULL,
	PatientID INTEGER NOT NULL
);

CREATE TABLE RROPT_Patient (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Title TEXT,
	First TEXT,
	Middle TEXT,
	Last TEXT,
	Suffix TEXT,
	BirthDate TEXT
);

CREATE TABLE RROPT_Insurer (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Name TEXT
);

CREATE TABLE RROPT_PatientInsurance (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	PatientID INTEGER NOT NULL,
	InsurerID INTEGER NOT NULL,
	PolicyNumber TEXT,
	PlanName TEXT
);

-- Text keys compare without regard to case, as on the SQL Server the host runs on.

CREATE TABLE Department (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	HQID INTEGER NOT NULL DEFAULT 0,
	Name TEXT COLLATE NOCASE,
	Code TEXT COLLATE NOCASE
);

CREATE TABLE Category (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	HQID INTEGER NOT NULL DEFAULT 0,
	DepartmentID INTEGER NOT NULL DEFAULT 0,
	Name TEXT COLLATE NOCASE,
	Code TEXT COLLATE NOCASE
);

CREATE TABLE Item (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	ItemType INTEGER NOT NULL DEFAULT 0,
	ItemLookupCode TEXT COLLATE NOCASE,
	Description TEXT,
	Inactive INTEGER NOT NULL DEFAULT 0,
	Quantity NUMERIC NOT NULL DEFAULT 0,
	Price NUMERIC NOT NULL DEFAULT 0
);

CREATE TABLE ItemTax (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	HQID INTEGER NOT NULL DEFAULT 0,
	Code TEXT COLLATE NOCASE,
	Description TEXT,
	Inactive INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Supplier (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Code TEXT COLLATE NOCASE,
	Name TEXT,
	Inactive INTEGER NOT NULL DEFAULT 0
);
