-- The AR add-in's own tables, with the columns the code reads or writes.
-- Text keys compare without regard to case, as on the SQL Server the code was written for.

CREATE TABLE AR_ReasonCode (
	ID INTEGER PRIMARY KEY AUTOINCREMENT,
	Code TEXT COLLATE NOCASE NOT NULL,
	ExtCode TEXT,
	Name TEXT COLLATE NOCASE,
	Inactive INTEGER NOT NULL DEFAULT 0,
	Type INTEGER NOT NULL DEFAULT 0
);
