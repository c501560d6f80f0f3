-- The monitor database (version 450, DBSettings.CurrentMonitorVersion). Batches end at GO lines, as
-- DBSettings.ReadTSQLScript splits them; text after the last GO is not run. Run again on an existing
-- database, it creates the tables that are missing and replaces the procedures.
IF OBJECT_ID(N'[dbo].[Hosts]') IS NULL
CREATE TABLE [dbo].[Hosts] (
	[nodeID] bigint NOT NULL PRIMARY KEY,
	[hostType] smallint NULL,
	[tableName] nvarchar(64) NULL,
	[lastPollTime] bigint NULL,
	[CPUCount] smallint NULL,
	[credentials] image NULL
)
GO
-- nodeType: 1 host, 2 resource pool, 3 vCenter, 4 VM, 5 cluster, 6 datacenter, 7 folder,
-- 8 compute resource, 9 datastore, 10 datastore folder, 11 vApp, 32767 root (Entity.Types).
IF OBJECT_ID(N'[dbo].[Infrastructure]') IS NULL
CREATE TABLE [dbo].[Infrastructure] (
	[nodeID] bigint NOT NULL PRIMARY KEY,
	[nodeName] nvarchar(255) NULL,
	[nodeType] smallint NULL,
	[parentID] bigint NULL,
	[hostID] bigint NULL,
	[customData] varbinary(4096) NULL,
	[stringNodeID] varchar(255) NULL,
	[nodeState] smallint NULL,
	[powerState] smallint NULL,
	[connState] smallint NULL
)
GO
-- subsystem: 2 CPU, 3 memory, 4 network, 5 disk, 6 swap, 7 system, 8 overall (Device.Subsystems).
IF OBJECT_ID(N'[dbo].[Devices]') IS NULL
CREATE TABLE [dbo].[Devices] (
	[deviceID] bigint NOT NULL PRIMARY KEY,
	[machineID] bigint NULL,
	[subsystem] smallint NULL,
	[deviceName] nvarchar(255) NULL
)
GO
-- eventTime is a Windows file time (UTC).
IF OBJECT_ID(N'[dbo].[Events]') IS NULL
CREATE TABLE [dbo].[Events] (
	[hostID] bigint NOT NULL,
	[localEventID] bigint NOT NULL,
	[eventTime] bigint NULL,
	[targetNodeID] bigint NULL,
	[eventDescription] nvarchar(1024) NULL,
	[eventType] nvarchar(256) NULL,
	[eventCategory] smallint NULL,
	[taskType] nvarchar(256) NULL,
	[taskStatus] smallint NULL,
	PRIMARY KEY ([hostID], [localEventID])
)
GO
IF OBJECT_ID(N'[dbo].[Alarms]') IS NULL
CREATE TABLE [dbo].[Alarms] (
	[alarmID] bigint NOT NULL PRIMARY KEY,
	[nodeID] bigint NULL,
	[name] nvarchar(255) NULL,
	[description] nvarchar(255) NULL,
	[enabled] smallint NULL,
	[tolerance] smallint NULL,
	[frequency] smallint NULL,
	[alarmType] smallint NULL
)
GO
IF OBJECT_ID(N'[dbo].[Triggers]') IS NULL
CREATE TABLE [dbo].[Triggers] (
	[triggerID] bigint NOT NULL PRIMARY KEY,
	[alarmID] bigint NULL,
	[type] smallint NULL,
	[operator] smallint NULL,
	[warningLevel] smallint NULL,
	[alertLevel] smallint NULL
)
GO
IF OBJECT_ID(N'[dbo].[Actions]') IS NULL
CREATE TABLE [dbo].[Actions] (
	[actionID] bigint NOT NULL PRIMARY KEY,
	[alarmID] bigint NULL,
	[actionType] smallint NULL,
	[actionValue] nvarchar(255) NULL,
	[green2yellow] smallint NULL,
	[yellow2red] smallint NULL,
	[red2yellow] smallint NULL,
	[yellow2green] smallint NULL
)
GO
-- triggeredTime holds DateTime ticks.
IF OBJECT_ID(N'[dbo].[Triggered_Alarms]') IS NULL
CREATE TABLE [dbo].[Triggered_Alarms] (
	[alarmID] bigint NOT NULL,
	[triggeredAtNode] bigint NOT NULL,
	[triggeredTime] bigint NULL,
	[status] smallint NULL,
	[triggerID] bigint NULL,
	PRIMARY KEY ([alarmID], [triggeredAtNode])
)
GO
-- hbTime is UTC.
IF OBJECT_ID(N'[dbo].[ServiceHeartbeat]') IS NULL
CREATE TABLE [dbo].[ServiceHeartbeat] (
	[hbTime] datetime NOT NULL
)
GO
-- Which VMs and hosts (Infrastructure nodes) use a datastore; excluded ones are left out of the
-- datastore reports that ask for it.
IF OBJECT_ID(N'[dbo].[DatastoreReference]') IS NULL
CREATE TABLE [dbo].[DatastoreReference] (
	[datastoreID] bigint NOT NULL,
	[nodeID] bigint NOT NULL,
	[excluded] bit NOT NULL DEFAULT 0,
	PRIMARY KEY ([datastoreID], [nodeID])
)
GO
IF OBJECT_ID(N'[dbo].[sp_veeamdbver]') IS NOT NULL
	DROP PROCEDURE [dbo].[sp_veeamdbver]
GO
CREATE PROCEDURE [dbo].[sp_veeamdbver]
AS
	SELECT 450 AS [version]
GO
-- The disk devices of the VMs on a datastore.
IF OBJECT_ID(N'[dbo].[sp_getdatastorevmwithdev]') IS NOT NULL
	DROP PROCEDURE [dbo].[sp_getdatastorevmwithdev]
GO
CREATE PROCEDURE [dbo].[sp_getdatastorevmwithdev]
	@i_DatastoreID bigint,
	@i_NotExcludedOnly bit
AS
	SELECT d.[deviceID] FROM [dbo].[Devices] d
		INNER JOIN [dbo].[DatastoreReference] r ON r.[nodeID] = d.[machineID]
		INNER JOIN [dbo].[Infrastructure] n ON n.[nodeID] = r.[nodeID]
	WHERE r.[datastoreID] = @i_DatastoreID AND n.[nodeType] = 4 AND d.[subsystem] = 5
		AND (@i_NotExcludedOnly = 0 OR r.[excluded] = 0)
GO
-- The disk devices of the hosts on a datastore.
IF OBJECT_ID(N'[dbo].[sp_getdatastorehostwithdev]') IS NOT NULL
	DROP PROCEDURE [dbo].[sp_getdatastorehostwithdev]
GO
CREATE PROCEDURE [dbo].[sp_getdatastorehostwithdev]
	@i_DatastoreID bigint,
	@i_NotExcludedOnly bit
AS
	SELECT d.[deviceID] FROM [dbo].[Devices] d
		INNER JOIN [dbo].[DatastoreReference] r ON r.[nodeID] = d.[machineID]
		INNER JOIN [dbo].[Infrastructure] n ON n.[nodeID] = r.[nodeID]
	WHERE r.[datastoreID] = @i_DatastoreID AND n.[nodeType] = 1 AND d.[subsystem] = 5
		AND (@i_NotExcludedOnly = 0 OR r.[excluded] = 0)
GO
-- Adds a host row and its performance tables <tableName>_HIGH, _MED and _LOW (PerfDataScheme):
-- one row per device and record time (a Windows file time), paramsMask has one bit per counter
-- (64 bits), paramsData one 64-bit value per set bit, lowest bit first.
IF OBJECT_ID(N'[dbo].[sp_addhost]') IS NOT NULL
	DROP PROCEDURE [dbo].[sp_addhost]
GO
CREATE PROCEDURE [dbo].[sp_addhost]
	@nodeID bigint,
	@hostType smallint,
	@tableName nvarchar(64)
AS
BEGIN
	INSERT INTO [dbo].[Hosts] ([nodeID], [hostType], [tableName]) VALUES (@nodeID, @hostType, @tableName);
	EXEC ('CREATE TABLE [' + @tableName + '_HIGH] ([recordTime] bigint NOT NULL, [deviceID] bigint NOT NULL, [paramsMask] bigint NULL, [paramsData] varbinary(512) NULL, PRIMARY KEY ([recordTime], [deviceID]))');
	EXEC ('CREATE TABLE [' + @tableName + '_MED] ([recordTime] bigint NOT NULL, [deviceID] bigint NOT NULL, [paramsMask] bigint NULL, [paramsData] varbinary(512) NULL, PRIMARY KEY ([recordTime], [deviceID]))');
	EXEC ('CREATE TABLE [' + @tableName + '_LOW] ([recordTime] bigint NOT NULL, [deviceID] bigint NOT NULL, [paramsMask] bigint NULL, [paramsData] varbinary(512) NULL, PRIMARY KEY ([recordTime], [deviceID]))');
END
GO
