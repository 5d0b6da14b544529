CREATE TABLE [dbo].[ComplaintForm] (
	[Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Name] VARCHAR(MAX) NULL,
	[FName] VARCHAR(MAX) NULL,
	[Cnic] VARCHAR(15) NULL,
	[LineNo] VARCHAR(11) NULL,
	[MobileNo] VARCHAR(11) NULL,
	[Email] VARCHAR(MAX) NULL,
	[Address] VARCHAR(MAX) NULL,
	[HDistt] VARCHAR(MAX) NULL,
	[HPStation] VARCHAR(MAX) NULL,
	[IncidentDate] DATE NULL,
	[IncidentTime] TIME NULL,
	[IncidentPlace] VARCHAR(MAX) NULL,
	[IncidentDistt] VARCHAR(MAX) NULL,
	[PSJuris] VARCHAR(MAX) NULL,
	[IncidentDetails] VARCHAR(MAX) NULL,
	[ItemsDetails] VARCHAR(MAX) NULL,
	[Ans] VARCHAR(MAX) NULL,
	[VisitDetails] VARCHAR(MAX) NULL,
	[VisitDate] DATE NULL,
	[VisitTime] TIME NULL
);

CREATE TABLE [dbo].[User] (
	[Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Name] VARCHAR(MAX) NULL,
	[Password] VARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[EnterFir] (
	[Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Name] VARCHAR(MAX) NULL,
	[FName] VARCHAR(MAX) NULL,
	[Details] VARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[OkFir] (
	[Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Name] VARCHAR(MAX) NULL,
	[FName] VARCHAR(MAX) NULL,
	[Details] VARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[Criminal2] (
	[CriminalId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Name] VARCHAR(MAX) NOT NULL,
	[FName] VARCHAR(MAX) NOT NULL,
	[CommittedCrime] VARCHAR(MAX) NOT NULL,
	[WantedIn] VARCHAR(MAX) NOT NULL,
	[Details] VARCHAR(MAX) NULL,
	[ImgUrl] VARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[MuslimTown] (
	[Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[month] INT NULL,
	[bike] INT NULL,
	[cars] INT NULL,
	[street] INT NULL,
	[kidnaping] INT NULL,
	[murders] INT NULL,
	[others] INT NULL,
	[arressted] INT NULL,
	[weppons] INT NULL
);
