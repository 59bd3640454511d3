-- HCLDB.sql: the schema of HCLDB.sqlite, which the program copies into Preferences.PrefDir
-- (App.InitializeSecure) and upgrades from (SchemaUpgrader.CheckForUpgrade).
-- Tables and columns are those of the EF model files beside this one (AuditTrailModel.ssdl).
-- The Properties row DBVersion is the schema version SchemaUpgrader compares.
-- Make the file: sqlite3 HCLDB.sqlite < HCLDB.sql

PRAGMA page_size = 1024;

CREATE TABLE [AuditTrailEntries] (
    [EntryID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Timestamp] integer NOT NULL,
    [Description] nvarchar NOT NULL,
    [Username] nvarchar NOT NULL
);
CREATE TABLE [Properties] (
    [PropertyID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [PropertyName] nvarchar NOT NULL,
    [PropertyValue] nvarchar NOT NULL
);
INSERT INTO [Properties] ([PropertyName], [PropertyValue]) VALUES ('DBVersion', '1');
