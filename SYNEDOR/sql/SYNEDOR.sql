/*
    SYNEDOR.sql - die Tabellen der SYNEDOR-Datenbank (Initial Catalog des Profils, Standard "SYNEDOR").

    Aufruf in der leeren Datenbank:
        sqlcmd -S <server> -Q "CREATE DATABASE SYNEDOR"
        sqlcmd -S <server> -d SYNEDOR -i SYNEDOR/sql/SYNEDOR.sql

    Voraussetzung (DBA): Templates.[File] ist eine FILESTREAM-Spalte, die SYNEDOR mit SqlFileStream liest.
    Dafuer muss FILESTREAM auf der Instanz aktiviert sein, mit Zugriff ueber T-SQL und ueber Win32-Streaming:
        - SQL Server-Konfigurations-Manager: Dienst > Eigenschaften > FILESTREAM: alle Optionen aktivieren
        - EXEC sp_configure 'filestream access level', 2; RECONFIGURE;
    Das Skript legt die FILESTREAM-Dateigruppe SYNEDOR_FS der Datenbank selbst an (Verzeichnis im Standard-Datenpfad).

    Die Ids sind Zeitstempel (yyyyMMddHHmmssffff), die das Programm selbst bildet: keine IDENTITY-Spalten.
    Nicht hier: die analysierten Datentabellen (DQ..., DS...) und die Datenbank des PDI-Repositorys.
*/

ALTER DATABASE CURRENT ADD FILEGROUP [SYNEDOR_FS] CONTAINS FILESTREAM;
GO
DECLARE @pfad nvarchar(4000) = CONVERT(nvarchar(4000), SERVERPROPERTY('InstanceDefaultDataPath')) + DB_NAME() + N'_FS';
DECLARE @sql nvarchar(max) = N'ALTER DATABASE CURRENT ADD FILE (NAME = N''SYNEDOR_FS'', FILENAME = N''' + @pfad + N''') TO FILEGROUP [SYNEDOR_FS]';
EXEC (@sql);
GO

-- Rules: MainPage.cs, MainPage.xaml.cs, MainPage.Datenbankpruefung/Konfiguration/Regeln/Jobs/Analyse/Admin/Paketimport/JobBefehle/Verschiedenes.xaml.cs, RuleExport.cs, Rules.Testen/Eingaben.xaml.cs
CREATE TABLE dbo.Rules (
    [Rule_Id] nvarchar(18) NULL,
    [Name] nvarchar(255) NULL,
    [Table_Name] nvarchar(255) NULL,
    [Table_Field] nvarchar(255) NULL,
    [Description] nvarchar(max) NULL,
    [Definition] nvarchar(max) NULL,
    [Type] nvarchar(50) NULL,
    [Indexing] nvarchar(10) NULL,
    [Weight] int NULL,
    [Active] nvarchar(10) NULL,
    [Basis] nvarchar(255) NULL,
    [Security] nvarchar(max) NULL,
    [Create_Date] datetime NULL,
    [Create_User] nvarchar(255) NULL,
    [Update_Date] datetime NULL,
    [Update_User] nvarchar(255) NULL,
    [Undefined_Zero] nvarchar(10) NULL,
    [Th_Low] decimal(18, 2) NULL,
    [Th_High] decimal(18, 2) NULL,
    [Valid_From] datetime NULL,
    [Valid_To] datetime NULL,
    [Origin] nvarchar(255) NULL,
    [Specification] nvarchar(255) NULL,
    [History] int NULL,
    [History_Base] nvarchar(50) NULL,
    [Dist_Group] nvarchar(255) NULL,
    [Dependent_Rule] nvarchar(18) NULL,
    [Order] int NULL,
    [Dist_List] nvarchar(3) NULL,
    [Multitable] nvarchar(10) NULL,
    [Flag_1] nvarchar(10) NULL,
    [Flag_2] nvarchar(10) NULL,
    [Flag_3] nvarchar(10) NULL,
    [Alert] nvarchar(255) NULL,
    [Client_Field] nvarchar(255) NULL
);
GO

-- Rules_History: MainPage.cs, MainPage.Datenbankpruefung/Regeln/Analyse.xaml.cs
CREATE TABLE dbo.Rules_History (
    [Rule_Hist_Id] nvarchar(18) NULL,
    [Rule_Id] nvarchar(18) NULL,
    [Name] nvarchar(255) NULL,
    [Table_Name] nvarchar(255) NULL,
    [Table_Field] nvarchar(255) NULL,
    [Description] nvarchar(max) NULL,
    [Definition] nvarchar(max) NULL,
    [Type] nvarchar(50) NULL,
    [Indexing] nvarchar(10) NULL,
    [Weight] int NULL,
    [Active] nvarchar(10) NULL,
    [Basis] nvarchar(255) NULL,
    [Security] nvarchar(max) NULL,
    [Undefined_Zero] nvarchar(10) NULL,
    [Create_Date] datetime NULL,
    [Create_User] nvarchar(255) NULL,
    [Th_Low] decimal(18, 2) NULL,
    [Th_High] decimal(18, 2) NULL,
    [Valid_From] datetime NULL,
    [Valid_To] datetime NULL,
    [Origin] nvarchar(255) NULL,
    [Specification] nvarchar(255) NULL,
    [History] int NULL,
    [History_Base] nvarchar(50) NULL,
    [Dist_Group] nvarchar(255) NULL,
    [Dependent_Rule] nvarchar(18) NULL,
    [Dist_List] nvarchar(3) NULL,
    [Multitable] nvarchar(10) NULL,
    [Flag_1] nvarchar(10) NULL,
    [Flag_2] nvarchar(10) NULL,
    [Flag_3] nvarchar(10) NULL,
    [Alert] nvarchar(255) NULL,
    [Client_Field] nvarchar(255) NULL
);
GO

-- Rules_Categories: MainPage.xaml.cs, MainPage.Konfiguration/JobAusfuehrung/Admin/Paketimport.xaml.cs
CREATE TABLE dbo.Rules_Categories (
    [Rule_Id] nvarchar(18) NULL,
    [Cat_Id] nvarchar(18) NULL
);
GO

-- Rules_Exceptions: MainPage.Regeln/Verschiedenes.xaml.cs (Client: Feldliste der Regelart "Ausnahmen", Rules.Export.xaml.cs)
CREATE TABLE dbo.Rules_Exceptions (
    [Rule_Id] nvarchar(18) NULL,
    [Columns] nvarchar(255) NULL,
    [Value] nvarchar(4000) NULL,
    [Exact] nvarchar(10) NULL,
    [Comment] nvarchar(max) NULL,
    [Create_Date] datetime NULL,
    [Create_User] nvarchar(255) NULL,
    [Valid_From] datetime NULL,
    [Valid_To] datetime NULL,
    [Update_Date] datetime NULL,
    [Update_User] nvarchar(255) NULL,
    [Client] nvarchar(255) NULL
);
GO

-- Categories: Category.xaml.cs, MainPage.xaml.cs, MainPage.Konfiguration/JobAusfuehrung/DatasetPflege/Admin/Paketimport.xaml.cs
CREATE TABLE dbo.Categories (
    [Cat_Id] nvarchar(18) NULL,
    [Name] nvarchar(255) NULL,
    [Description] nvarchar(max) NULL,
    [Active] nvarchar(10) NULL
);
GO

-- Jobs: MainPage.cs, MainPage.xaml.cs, MainPage.Datenbankpruefung/Konfiguration/Jobs/JobAusfuehrung.xaml.cs
CREATE TABLE dbo.Jobs (
    [Job_Id] nvarchar(18) NULL,
    [Name] nvarchar(255) NULL,
    [Description] nvarchar(max) NULL,
    [Table_Name] nvarchar(255) NULL,
    [Create_Date] datetime NULL,
    [Create_User] nvarchar(255) NULL,
    [Update_Date] datetime NULL,
    [Update_User] nvarchar(255) NULL,
    [Parameter] nvarchar(max) NULL,
    [Del_Rule_Dq] nvarchar(10) NULL,
    [Del_UID_Feature] nvarchar(10) NULL,
    [Feature_Create] nvarchar(10) NULL,
    [Value_Create] nvarchar(10) NULL,
    [Index_Create] nvarchar(10) NULL
);
GO

-- Jobs_Rules: MainPage.xaml.cs, MainPage.Konfiguration/Regeln/Jobs/JobBefehle.xaml.cs
CREATE TABLE dbo.Jobs_Rules (
    [Job_Id] nvarchar(18) NULL,
    [Rule_Id] nvarchar(18) NULL
);
GO

-- Mapping: MainPage.cs, MainPage.Regeln.xaml.cs, Mapping.xaml.cs
CREATE TABLE dbo.Mapping (
    [Rule_Id] nvarchar(18) NULL,
    [Source] nvarchar(255) NULL,
    [Target] nvarchar(255) NULL
);
GO

-- Templates: MainPage.Konfiguration/Tabellen/DatasetPflege/Paketimport/JobBefehle/DatasetDateien/Verschiedenes.xaml.cs, Templates.xaml.cs, WSelection.xaml.cs, w_sql_wizard.xaml.cs
CREATE TABLE dbo.Templates (
    [Template_Id] nvarchar(18) NULL,
    [Name] nvarchar(4000) NULL,
    [File] varbinary(max) FILESTREAM NULL,
    [RowGuid] uniqueidentifier ROWGUIDCOL NOT NULL UNIQUE DEFAULT NEWID(),
    [Table_Name] nvarchar(255) NULL,
    [Create_Date] datetime NULL,
    [Create_User] nvarchar(255) NULL,
    [Update_Date] datetime NULL,
    [Update_User] nvarchar(255) NULL,
    [Type] nvarchar(50) NULL,
    [Owner] nvarchar(18) NULL,
    [Filename] nvarchar(255) NULL,
    [Filename_Long] nvarchar(max) NULL
) FILESTREAM_ON [SYNEDOR_FS];
GO

-- Logging: Logging.Log_DB, MainPage.Start.xaml.cs (Loeschen alter Eintraege)
CREATE TABLE dbo.Logging (
    [Log_Date] datetime NULL,
    [Text] nvarchar(max) NULL,
    [Type] nvarchar(50) NULL,
    [Modul] nvarchar(255) NULL,
    [Reference] nvarchar(max) NULL,
    [Level] int NULL,
    [Detail] nvarchar(max) NULL
);
GO

-- Configuration: MainPage.Start/Konfiguration.xaml.cs, Rules.Eingaben.xaml.cs
CREATE TABLE dbo.Configuration (
    [Profile] nvarchar(10) NULL,
    [Flag_1_Name] nvarchar(255) NULL,
    [Flag_2_Name] nvarchar(255) NULL,
    [Flag_3_Name] nvarchar(255) NULL
);
GO

-- Overview: MainPage.Datenbankpruefung/Dashboard.xaml.cs, RuleExport.cs
CREATE TABLE dbo.Overview (
    [Rule_Id] nvarchar(18) NULL,
    [Table_Name] nvarchar(255) NULL,
    [Date_Time] datetime NULL,
    [Type] nvarchar(50) NULL,
    [Value] nvarchar(255) NULL,
    [xField] nvarchar(4000) NULL
);
GO

-- Rule_Dq: MainPage.cs, MainPage.Datenbankpruefung/Tabellen/Regeln/Paketimport.xaml.cs
CREATE TABLE dbo.Rule_Dq (
    [Rule_Id] nvarchar(18) NULL,
    [Table_Name] nvarchar(255) NULL,
    [xField] nvarchar(4000) NULL
);
GO

-- UID_Feature: MainPage.cs, MainPage.Tabellen/Paketimport.xaml.cs
CREATE TABLE dbo.UID_Feature (
    [Rule_Id] nvarchar(18) NULL,
    [Table_Name] nvarchar(255) NULL,
    [Feature] nvarchar(255) NULL
);
GO

-- Information: MainPage.Tabellen/Dashboard/Analyse.xaml.cs
CREATE TABLE dbo.Information (
    [UID] nvarchar(255) NULL,
    [Table_Name] nvarchar(255) NULL,
    [Table_Field] nvarchar(255) NULL,
    [Type] nvarchar(50) NULL,
    [Value] nvarchar(4000) NULL
);
GO

-- Attributes (Merkmale): Category.xaml.cs, MainPage.Konfiguration/Tabellen/DatasetMerkmale/DatasetPflege/DatasetDateien.xaml.cs
CREATE TABLE dbo.Attributes (
    [Attribute_Id] nvarchar(18) NULL,
    [Name] nvarchar(255) NULL,
    [Table_Name] nvarchar(255) NULL,
    [Type] nvarchar(10) NULL,
    [Reference] nvarchar(255) NULL
);
GO

-- Features (Auspraegungen): Category.xaml.cs, MainPage.Konfiguration/Tabellen/DatasetMerkmale/DatasetPflege/DatasetDateien/Verschiedenes.xaml.cs
CREATE TABLE dbo.Features (
    [Feature_Id] nvarchar(18) NULL,
    [Attribute_Id] nvarchar(18) NULL,
    [Name] nvarchar(max) NULL
);
GO

-- Features_Dataset (Zuordnung zum Datensatz): MainPage.Konfiguration/Tabellen/DatasetMerkmale/DatasetPflege/DatasetDateien/Verschiedenes.xaml.cs
CREATE TABLE dbo.Features_Dataset (
    [Feature_Id] nvarchar(18) NULL,
    [Reference] nvarchar(4000) NULL
);
GO
