-- Stand-in for the point-of-sale host program's own tables (and the optical module's), which
-- belong to other programs: their plainest schema, with the columns this library reads or writes.

CREATE TABLE Tender (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Code TEXT COLLATE NOCASE,
	Description TEXT,
	Inactive INTEGER NOT NULL DEFAULT 0,
	Type INTEGER NOT NULL DEFAULT 0
);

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
