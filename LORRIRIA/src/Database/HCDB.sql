-- HCDB.sql: the schema of HCDB.sqlite, which the program copies into Preferences.PrefDir
-- (App.InitializeSecure) and upgrades from (SchemaUpgrader.CheckForUpgrade).
-- Tables and columns are those of the EF model files beside this one (MTDBModel.ssdl; Groups and Users from SecureModel.ssdl).
-- The Properties row DBVersion is the schema version SchemaUpgrader compares.
-- Make the file: sqlite3 HCDB.sqlite < HCDB.sql

PRAGMA page_size = 1024;

CREATE TABLE [Collections] (
    [CollectionID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Data] blob
);
CREATE TABLE [DatasetViewStates] (
    [DatasetViewID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [DatasetID] integer,
    [Title] nvarchar NOT NULL,
    [Data] blob NOT NULL
);
CREATE TABLE [Reports] (
    [ReportID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [CollectionID] integer NOT NULL,
    [Comment] nvarchar NOT NULL,
    [Created] integer NOT NULL,
    [Modified] integer NOT NULL,
    [CreateUser] nvarchar NOT NULL,
    [ModifiedUser] nvarchar NOT NULL,
    [Title] nvarchar NOT NULL,
    [DirectoryID] integer NOT NULL,
    [Type] integer NOT NULL,
    [OldDirectory] nvarchar,
    [Signatures] blob,
    [DataID] integer NOT NULL
);
CREATE TABLE [Directories] (
    [DirectoryID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [ParentID] integer NOT NULL,
    [Name] nvarchar NOT NULL,
    [SpecialFolder] integer NOT NULL,
    [IsReadOnly] bit NOT NULL,
    [DirectoryType] nvarchar NOT NULL
);
CREATE TABLE [Channels] (
    [ChannelID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [DeviceID] integer NOT NULL,
    [Number] integer NOT NULL,
    [Name] nvarchar NOT NULL,
    [ChannelTypeEnumID] int NOT NULL,
    [Maximum] real NOT NULL,
    [Minimum] real NOT NULL
);
CREATE TABLE [Datasets] (
    [DatasetID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [TimeZone] nvarchar NOT NULL,
    [Readings] integer NOT NULL,
    [DirectoryID] integer NOT NULL,
    [StartTime] integer NOT NULL,
    [EndTime] integer NOT NULL,
    [DeviceType] nvarchar NOT NULL,
    [Serial] nvarchar NOT NULL,
    [User_DeviceID] nvarchar NOT NULL,
    [Last_Cal] integer NOT NULL,
    [ReadingRate] real NOT NULL,
    [Triggers] integer NOT NULL,
    [OldDirectory] nvarchar,
    [DownloadTime] integer,
    [IsRealtime] bit NOT NULL,
    [DataID] integer NOT NULL
);
CREATE TABLE [RealTimePoints] (
    [DatasetID] integer NOT NULL,
    [PointID] integer NOT NULL,
    [Data] blob NOT NULL,
    PRIMARY KEY ([DatasetID], [PointID], [Data])
);
CREATE TABLE [Annotations] (
    [AnnotationText] nvarchar NOT NULL,
    [DSVS_ID] integer NOT NULL,
    [DS_Index] integer NOT NULL,
    PRIMARY KEY ([DSVS_ID], [DS_Index])
);
CREATE TABLE [Dataset_Data] (
    [DataID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Data] blob NOT NULL
);
CREATE TABLE [Report_Data] (
    [DataID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Data] blob NOT NULL
);
CREATE TABLE [Properties] (
    [PropertyID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [PropertyName] nvarchar NOT NULL,
    [PropertyValue] nvarchar NOT NULL
);
CREATE TABLE [DSVSCollection] (
    [CollectionID] integer NOT NULL,
    [DatasetViewID] integer NOT NULL,
    PRIMARY KEY ([CollectionID], [DatasetViewID])
);
CREATE TABLE [Groups] (
    [GroupID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Name] nvarchar NOT NULL,
    [PermissionFlags] integer NOT NULL
);
CREATE TABLE [Users] (
    [UserID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [GroupID] integer NOT NULL,
    [Username] nvarchar NOT NULL,
    [PasswordHash] nvarchar NOT NULL,
    [PasswordSalt] nvarchar NOT NULL,
    [FirstName] nvarchar NOT NULL,
    [LastName] nvarchar NOT NULL,
    [Email] nvarchar NOT NULL,
    [PasswordLastChanged] integer NOT NULL,
    [LastLockoutDate] integer NOT NULL,
    [IsActive] bit NOT NULL,
    [LoginAttempts] integer NOT NULL
);
INSERT INTO [Properties] ([PropertyName], [PropertyValue]) VALUES ('DBVersion', '1');
