-- sut.db: the tables of SutEntities' model, the global settings (Id 1) of each product and the standard project groupings.
CREATE TABLE "TblSYSTEMACAD" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Data" TEXT,
    "DefaultLicBorrowDuration" INTEGER,
    "EnableStopBatches" INTEGER NOT NULL DEFAULT 0,
    "FilterLang" INTEGER NOT NULL DEFAULT 0,
    "InstallDir" TEXT,
    "MaxLicBorrowDuration" INTEGER,
    "StartupFolder" TEXT,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0,
    "SystemEnvId" INTEGER NOT NULL DEFAULT 0,
    "UserConfigDir" TEXT
);
CREATE TABLE "TblAccessGroup" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "BlnLocked" INTEGER NOT NULL DEFAULT 0,
    "Img" TEXT,
    "OldId" INTEGER NOT NULL DEFAULT 0,
    "TxtComment" TEXT,
    "TxtGroupName" TEXT
);
CREATE TABLE "TblAccessGroupMember" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AccessType" INTEGER NOT NULL DEFAULT 0,
    "IntGroupId" INTEGER,
    "IntMemberId" INTEGER
);
CREATE TABLE "TblAccessGroupUsage" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "GroupId" INTEGER,
    "UsageType" INTEGER NOT NULL DEFAULT 0,
    "UserId" INTEGER
);
CREATE TABLE "TblAutoCadProject" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AppId" INTEGER NOT NULL DEFAULT 0,
    "Comment" TEXT,
    "DataDir" TEXT,
    "DisplayName" TEXT,
    "ExternStartCmd" TEXT,
    "ExternStartCmdArgs" TEXT,
    "InstallDir" TEXT,
    "Hidden" INTEGER NOT NULL DEFAULT 0,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "ProjectDir" TEXT,
    "ProjectImage" TEXT,
    "Name" TEXT,
    "SortPos" INTEGER NOT NULL DEFAULT 0,
    "StartupFolder" TEXT,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0,
    "UseExternStart" INTEGER,
    "UseGroups" INTEGER NOT NULL DEFAULT 0,
    "Version" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblAutoCadProjectEnvAdd" (
    "ProjectEnvAddId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Param" TEXT,
    "ParamValue" TEXT,
    "ProjectId" INTEGER
);
CREATE TABLE "CEDProject" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Comment" TEXT,
    "CorpDir" TEXT,
    "DisplayName" TEXT,
    "GetUsedBy" INTEGER NOT NULL DEFAULT 0,
    "Hidden" INTEGER NOT NULL DEFAULT 0,
    "InstallDir" TEXT,
    "JavaHome" TEXT,
    "Lang" TEXT,
    "LicServer" TEXT,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "Name" TEXT,
    "ProjectDir" TEXT,
    "ProjectImage" TEXT,
    "ShowLics" INTEGER NOT NULL DEFAULT 0,
    "SiteDir" TEXT,
    "SolidPowerParts" TEXT,
    "SortPos" INTEGER NOT NULL DEFAULT 0,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0,
    "TimeoutLicServer" TEXT,
    "TsProDir" TEXT,
    "Type" INTEGER NOT NULL DEFAULT 0,
    "UseGroups" INTEGER NOT NULL DEFAULT 0,
    "UsePdm" INTEGER NOT NULL DEFAULT 0,
    "UserDir" TEXT,
    "UseTsPro" INTEGER NOT NULL DEFAULT 0,
    "Version" INTEGER NOT NULL DEFAULT 0,
    "WgmHome" TEXT,
    "WmdtDir" TEXT,
    "WmdtDirCustom" TEXT,
    "WmdtProfile" TEXT,
    "WorkDir" TEXT
);
CREATE TABLE "CEDProjectEnvAdd" (
    "CedProjectEnvAddId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "CedProjectId" INTEGER,
    "Param" TEXT,
    "ParamValue" TEXT
);
CREATE TABLE "TblSYSTEMCED" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AllowInteraction" INTEGER NOT NULL DEFAULT 0,
    "DefaultLicBorrowDuration" INTEGER,
    "DelDefaultSettings" INTEGER NOT NULL DEFAULT 0,
    "DelFiles" TEXT,
    "DelPlotDefs" INTEGER NOT NULL DEFAULT 0,
    "DelSolidPowerDir" INTEGER NOT NULL DEFAULT 0,
    "GetUsedBy" INTEGER NOT NULL DEFAULT 0,
    "HpglPlotten" INTEGER NOT NULL DEFAULT 0,
    "InstallDir" TEXT,
    "JavaHome" TEXT,
    "Lang" TEXT,
    "LicenseServer" TEXT,
    "MaxLicBorrowDuration" INTEGER,
    "PlotFile" TEXT,
    "ShowLics" INTEGER NOT NULL DEFAULT 0,
    "SolidPowerParts" TEXT,
    "StoreLayoutFile" INTEGER NOT NULL DEFAULT 0,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0,
    "SystemEnvId" INTEGER NOT NULL DEFAULT 0,
    "TimeoutLicServer" TEXT,
    "TsProDir" TEXT,
    "UsePdm" INTEGER NOT NULL DEFAULT 0,
    "UserDir" TEXT,
    "UseTsPro" INTEGER NOT NULL DEFAULT 0,
    "WgmHome" TEXT,
    "WmdtDir" TEXT,
    "WmdtDirCustom" TEXT,
    "WmdtProfile" TEXT,
    "WorkDir" TEXT,
    "WritePlotDefs" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblCOMPUTER" (
    "IntComputerId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "BlnLocked" INTEGER NOT NULL DEFAULT 0,
    "IntComputerGroupId" INTEGER,
    "TxtComment" TEXT,
    "TxtComputerName" TEXT
);
CREATE TABLE "TblCreoLicFiles" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Comment" TEXT,
    "DisplayName" TEXT,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "PsfKeyName" TEXT,
    "SortPos" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblCreoLicServer" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "BackupBehavior" INTEGER NOT NULL DEFAULT 0,
    "Behavior" INTEGER NOT NULL DEFAULT 0,
    "Comment" TEXT,
    "CreoLicServer" TEXT,
    "DisplayName" TEXT,
    "IsBackup" INTEGER NOT NULL DEFAULT 0,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "SortPos" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblSYSTEMCREO" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AdditionalFiles" TEXT,
    "AdminPassword" TEXT,
    "AdminUserName" TEXT,
    "AltPath" TEXT,
    "AutoReg" INTEGER NOT NULL DEFAULT 0,
    "AutoRen" INTEGER NOT NULL DEFAULT 0,
    "BrowserUrls" TEXT,
    "CalLicExtensions" INTEGER NOT NULL DEFAULT 0,
    "CompressWs" INTEGER NOT NULL DEFAULT 0,
    "ConfigFileLocation" INTEGER NOT NULL DEFAULT 0,
    "ConfigInHome" INTEGER NOT NULL DEFAULT 0,
    "CopyConfigPro" INTEGER NOT NULL DEFAULT 0,
    "CopyConfigSup" INTEGER NOT NULL DEFAULT 0,
    "CopyConfigUi" INTEGER NOT NULL DEFAULT 0,
    "CopyConfVal" INTEGER NOT NULL DEFAULT 0,
    "CredentialsEol" TEXT,
    "CreoAgentHome" TEXT,
    "Data" TEXT,
    "DefaultLicBorrowDuration" INTEGER,
    "DelConfigProInAltPath" INTEGER NOT NULL DEFAULT 0,
    "DelConfigProInHome" INTEGER NOT NULL DEFAULT 0,
    "DelConfigProInStart" INTEGER NOT NULL DEFAULT 0,
    "DelConfigProInText" INTEGER NOT NULL DEFAULT 0,
    "DelConfigSupInAltPath" INTEGER NOT NULL DEFAULT 0,
    "DelConfigSupInText" INTEGER NOT NULL DEFAULT 0,
    "DelConfigUiInAltPath" INTEGER NOT NULL DEFAULT 0,
    "DelConfigUiInHome" INTEGER NOT NULL DEFAULT 0,
    "DelConfigUiInStart" INTEGER NOT NULL DEFAULT 0,
    "DelConfigUiInText" INTEGER NOT NULL DEFAULT 0,
    "DeleteConfVal" INTEGER NOT NULL DEFAULT 0,
    "DelMapkeysProInAltPath" INTEGER NOT NULL DEFAULT 0,
    "DelMapkeysProInHome" INTEGER NOT NULL DEFAULT 0,
    "DelMapkeysProInText" INTEGER NOT NULL DEFAULT 0,
    "DisplayCreoSel" INTEGER NOT NULL DEFAULT 0,
    "DisplayInvalidProjects" INTEGER NOT NULL DEFAULT 0,
    "DisplayLangSel" INTEGER NOT NULL DEFAULT 0,
    "DoTaskKills" INTEGER NOT NULL DEFAULT 0,
    "DupGroup" INTEGER NOT NULL DEFAULT 0,
    "EnableStopBatches" INTEGER NOT NULL DEFAULT 0,
    "EnableWfKeys" INTEGER NOT NULL DEFAULT 0,
    "ExtractMapkeysPro" INTEGER NOT NULL DEFAULT 0,
    "ExtractMapkeysSup" INTEGER NOT NULL DEFAULT 0,
    "FilterCreoLang" INTEGER NOT NULL DEFAULT 0,
    "FreeDiskSpace" TEXT,
    "GetLicExtensions" INTEGER NOT NULL DEFAULT 0,
    "GetUsedBy" INTEGER NOT NULL DEFAULT 0,
    "InstallDiagnosticTools" INTEGER NOT NULL DEFAULT 0,
    "InstallExecutionPath" TEXT,
    "InstallHelp" INTEGER NOT NULL DEFAULT 0,
    "InstallMethod" INTEGER NOT NULL DEFAULT 0,
    "InstallTargetFolder" TEXT,
    "InstallThumbnailViewer" INTEGER NOT NULL DEFAULT 0,
    "InstallType" INTEGER NOT NULL DEFAULT 0,
    "Lang" INTEGER NOT NULL DEFAULT 0,
    "MaxHttpUpload" INTEGER,
    "MaxLicBorrowDuration" INTEGER,
    "McConfig" TEXT,
    "OnlyProjectKey" INTEGER NOT NULL DEFAULT 0,
    "OptimizeActivex" INTEGER NOT NULL DEFAULT 0,
    "PlotConfigDir" TEXT,
    "PlotFileDir" TEXT,
    "ProeDir" TEXT,
    "ProeStdKey" TEXT,
    "ProeUserDir" TEXT,
    "ProWtThreads" INTEGER,
    "PTCDefaultLicServer" INTEGER,
    "PtcWfCache" TEXT,
    "PtcWfRoot" TEXT,
    "SetupFolder" TEXT,
    "ShowLics" INTEGER NOT NULL DEFAULT 0,
    "ShowNewVersionNotification" INTEGER NOT NULL DEFAULT 0,
    "StopWssize" INTEGER,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0,
    "SyncOnDisconnect" INTEGER NOT NULL DEFAULT 0,
    "SyncProeKeys" INTEGER NOT NULL DEFAULT 0,
    "SystemEnvId" INTEGER NOT NULL DEFAULT 0,
    "TimeoutFlexServer" INTEGER,
    "TrailDir" TEXT,
    "UiFileLocation" INTEGER NOT NULL DEFAULT 0,
    "UseAltPath" INTEGER NOT NULL DEFAULT 0,
    "UsePdm" INTEGER NOT NULL DEFAULT 0,
    "UserConfigDir" TEXT,
    "UserConfigPro" TEXT,
    "UserConfigUi" TEXT,
    "WcContext" TEXT,
    "WcContextType" INTEGER NOT NULL DEFAULT 0,
    "WcSetOnline" INTEGER NOT NULL DEFAULT 0,
    "WcSrvName" TEXT,
    "WcSrvUrl" TEXT,
    "WcWs" TEXT,
    "WriteFireWallEntries" INTEGER NOT NULL DEFAULT 0,
    "XmlFiles" TEXT
);
CREATE TABLE "TblCustomProjectGroup" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Color" TEXT,
    "Description" TEXT,
    "GroupType" INTEGER NOT NULL DEFAULT 0,
    "Image" TEXT,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "Name" TEXT,
    "Pos" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblCustomProjectGroupAggregation" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "CpgId" INTEGER NOT NULL DEFAULT 0,
    "Pos" INTEGER NOT NULL DEFAULT 0,
    "PrjId" INTEGER NOT NULL DEFAULT 0,
    "PrjType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblCustomUserGroupAssoc" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "GroupId" TEXT,
    "UserId" TEXT
);
CREATE TABLE "TblFreeStyleProject" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "CommandArgs" TEXT,
    "Comment" TEXT,
    "CustomImage" TEXT,
    "DataDir" TEXT,
    "DisplayName" TEXT,
    "Executable" TEXT,
    "Hidden" INTEGER NOT NULL DEFAULT 0,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "ProjectDir" TEXT,
    "ProjectName" TEXT,
    "SortPos" INTEGER NOT NULL DEFAULT 0,
    "UseProjectGroup" INTEGER NOT NULL DEFAULT 0,
    "WorkingDir" TEXT
);
CREATE TABLE "TblFreeStyleSystemEnv" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "SystemEnvId" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblGitUser" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Comment" TEXT,
    "Email" TEXT,
    "Password" TEXT,
    "UserName" TEXT
);
CREATE TABLE "TblGARDENORLicServer" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Active" INTEGER NOT NULL DEFAULT 0,
    "Comment" TEXT,
    "MainServers" TEXT,
    "SystemEnvId" INTEGER NOT NULL DEFAULT 0,
    "TenantId" TEXT,
    "TenantShortName" TEXT
);
CREATE TABLE "TblGardenorStatus" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "GardenorStatusType" INTEGER NOT NULL DEFAULT 0,
    "IntValue" INTEGER NOT NULL DEFAULT 0,
    "TxtValue" TEXT
);
CREATE TABLE "TblInvContentCenterLib" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AttachName" TEXT,
    "LibFile" TEXT,
    "OriginalId" INTEGER,
    "ReadOnly" INTEGER NOT NULL DEFAULT 0,
    "ServerName" TEXT,
    "UsageId" INTEGER NOT NULL DEFAULT 0,
    "UsageType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblInventorProject" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Comment" TEXT,
    "ContentCenterDir" TEXT,
    "DataDir" TEXT,
    "DisplayName" TEXT,
    "ExternStartCmd" TEXT,
    "ExternStartCmdArgs" TEXT,
    "FilterLang" INTEGER,
    "InstallDir" TEXT,
    "Hidden" INTEGER NOT NULL DEFAULT 0,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "Lang" INTEGER NOT NULL DEFAULT 0,
    "Pdm" INTEGER NOT NULL DEFAULT 0,
    "ProjectDir" TEXT,
    "ProjectImage" TEXT,
    "Name" TEXT,
    "SortPos" INTEGER NOT NULL DEFAULT 0,
    "StartupFolder" TEXT,
    "SyncBeforeProjectStart" INTEGER,
    "UseExternStart" INTEGER,
    "UseGroups" INTEGER NOT NULL DEFAULT 0,
    "UseReadOnlyMode" INTEGER NOT NULL DEFAULT 0,
    "Version" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblInventorProjectEnvAdd" (
    "ProjectEnvAddId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Param" TEXT,
    "ParamValue" TEXT,
    "ProjectId" INTEGER
);
CREATE TABLE "TblInvProjectPathLib" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "LibPath" TEXT,
    "OriginalId" INTEGER,
    "PathName" TEXT,
    "PathType" INTEGER NOT NULL DEFAULT 0,
    "UsageId" INTEGER NOT NULL DEFAULT 0,
    "UsageType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblInvProteinLib" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Active" INTEGER NOT NULL DEFAULT 0,
    "LibPath" TEXT,
    "OriginalId" INTEGER,
    "ProteinLibType" INTEGER NOT NULL DEFAULT 0,
    "UsageId" INTEGER NOT NULL DEFAULT 0,
    "UsageType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblSYSTEMINV" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "DelContentCenterLibs" INTEGER NOT NULL DEFAULT 0,
    "SystemEnvId" INTEGER NOT NULL DEFAULT 0,
    "AddInLocation" INTEGER NOT NULL DEFAULT 0,
    "CanSelectMode" INTEGER NOT NULL DEFAULT 0,
    "ConfigLocation" INTEGER NOT NULL DEFAULT 0,
    "ConfigPath" TEXT,
    "ContentCenterDir" TEXT,
    "CopyAddIns" INTEGER NOT NULL DEFAULT 0,
    "CopyApplConfig" INTEGER NOT NULL DEFAULT 0,
    "CopyContentCenterLibs" INTEGER NOT NULL DEFAULT 0,
    "CopyCustomFile" INTEGER NOT NULL DEFAULT 0,
    "CopyPrjFile" INTEGER NOT NULL DEFAULT 0,
    "Data" TEXT,
    "DefaultLicBorrowDuration" INTEGER,
    "DelAddInsDependent" INTEGER NOT NULL DEFAULT 0,
    "DelAddInsIndependent" INTEGER NOT NULL DEFAULT 0,
    "DelApplConfig" INTEGER NOT NULL DEFAULT 0,
    "DelCustomFile" INTEGER NOT NULL DEFAULT 0,
    "DelPrjFile" INTEGER NOT NULL DEFAULT 0,
    "EnableStopBatches" INTEGER NOT NULL DEFAULT 0,
    "FilterLang" INTEGER NOT NULL DEFAULT 0,
    "InstallDir" TEXT,
    "Lang" INTEGER NOT NULL DEFAULT 0,
    "MaxLicBorrowDuration" INTEGER,
    "StartupFolder" TEXT,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0,
    "UiLocation" INTEGER NOT NULL DEFAULT 0,
    "UiPath" TEXT,
    "UserApplConfig" TEXT,
    "UserConfigDir" TEXT,
    "UserCustomFile" TEXT
);
CREATE TABLE "TblLdapQuery" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Comment" TEXT,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "Query" TEXT
);
CREATE TABLE "TblMultiUnitAggregation" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AncestorId" INTEGER NOT NULL DEFAULT 0,
    "IsVisible" INTEGER NOT NULL DEFAULT 0,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "UnitId" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblPrjUnitAggregation" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AncestorId" INTEGER NOT NULL DEFAULT 0,
    "AncestorType" INTEGER NOT NULL DEFAULT 0,
    "ItemId" INTEGER NOT NULL DEFAULT 0,
    "ItemType" INTEGER NOT NULL DEFAULT 0,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "PrjType" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblPROJECT" (
    "IntProjectId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AdditionalFiles" TEXT,
    "BlnHidden" INTEGER,
    "BlnLocked" INTEGER,
    "BlnUseGroups" INTEGER,
    "CreoAgentHome" TEXT,
    "DefaultLicBorrowDuration" INTEGER,
    "ExternStartCmd" TEXT,
    "ExternStartCmdArgs" TEXT,
    "FilterCreoLang" INTEGER,
    "HighestShipCode" TEXT,
    "InstallMethod" INTEGER NOT NULL DEFAULT 0,
    "InstallType" INTEGER NOT NULL DEFAULT 0,
    "LowestShipCode" TEXT,
    "MaxLicBorrowDuration" INTEGER,
    "PathToInstall" TEXT,
    "PtcDefaultLicServer" INTEGER,
    "PtcWfCache" TEXT,
    "PtcWfRoot" TEXT,
    "SutAutoReg" TEXT,
    "SutAutoRen" TEXT,
    "SutSyncProekeys" INTEGER,
    "SutWcContext" TEXT,
    "SutWcContextType" TEXT,
    "SutWcSetOnline" TEXT,
    "SutWcSrvName" TEXT,
    "SutWcSrvUrl" TEXT,
    "SutWcWs" TEXT,
    "TbxAdmin" TEXT,
    "TbxSearchMode" TEXT,
    "TxtApplProiName" TEXT,
    "TxtApplprojectdir" TEXT,
    "TxtComment" TEXT,
    "TxtCreoappid" TEXT,
    "TxtLangId" TEXT,
    "TxtProeDir" TEXT,
    "TxtProeKey" TEXT,
    "TxtProePathId" TEXT,
    "TxtProeUserDir" TEXT,
    "TxtProjectImage" TEXT,
    "TxtProjectName" TEXT,
    "TxtSutData" TEXT,
    "UseExternStart" INTEGER,
    "InstallCreo" INTEGER NOT NULL DEFAULT 0,
    "SortPos" INTEGER NOT NULL DEFAULT 0,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblPROJECTENVADD" (
    "IntProjectEnvAddId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "IntProjectId" INTEGER,
    "TxtParam" TEXT,
    "TxtParamValue" TEXT
);
CREATE TABLE "TblPsfFileAggregation" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AccessType" INTEGER NOT NULL DEFAULT 0,
    "PsfKeyId" INTEGER NOT NULL DEFAULT 0,
    "UserId" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblRoleRightAssoc" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "RightId" INTEGER NOT NULL DEFAULT 0,
    "RoleId" INTEGER NOT NULL DEFAULT 0,
    "TxtValue" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblShadowCustomGroup" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Description" TEXT,
    "Id" TEXT,
    "IsSelected" INTEGER NOT NULL DEFAULT 0,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "Name" TEXT
);
CREATE TABLE "TblShadowCustomUser" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Alias" TEXT,
    "AlternateUserName1" TEXT,
    "Comment" TEXT,
    "Email" TEXT,
    "FullName" TEXT,
    "Id" TEXT,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "Name" TEXT
);
CREATE TABLE "TblShadowUser" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "BlnLocked" INTEGER NOT NULL DEFAULT 0,
    "ObjectSid" TEXT,
    "TxtComment" TEXT,
    "TxtSutAlias" TEXT,
    "TxtSutAliasLong" TEXT,
    "TxtSutAliasShort" TEXT
);
CREATE TABLE "TblSolidWorksProject" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Name" TEXT,
    "Locked" INTEGER NOT NULL DEFAULT 0,
    "Hidden" INTEGER NOT NULL DEFAULT 0,
    "UseGroups" INTEGER NOT NULL DEFAULT 0,
    "UseExternStart" INTEGER,
    "SyncBeforeProjectStart" INTEGER,
    "StartupFolder" TEXT,
    "SortPos" INTEGER NOT NULL DEFAULT 0,
    "ProjectImage" TEXT,
    "ProjectDir" TEXT,
    "Pdm" INTEGER NOT NULL DEFAULT 0,
    "Lang" INTEGER NOT NULL DEFAULT 0,
    "InstallDir" TEXT,
    "FilterLang" INTEGER,
    "ExternStartCmdArgs" TEXT,
    "ExternStartCmd" TEXT,
    "DisplayName" TEXT,
    "DataDir" TEXT,
    "Comment" TEXT,
    "Version" INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE "TblSolidWorksProjectEnvAdd" (
    "ProjectEnvAddId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "ProjectId" INTEGER,
    "Param" TEXT,
    "ParamValue" TEXT
);
CREATE TABLE "TblSYSTEMSWX" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "CopySldReg" INTEGER NOT NULL DEFAULT 0,
    "Data" TEXT,
    "DefaultLicBorrowDuration" TEXT,
    "DelConfigCurrentUser" INTEGER NOT NULL DEFAULT 0,
    "EnableStopBatches" INTEGER NOT NULL DEFAULT 0,
    "FilterLang" INTEGER NOT NULL DEFAULT 0,
    "GetUsedBy" INTEGER NOT NULL DEFAULT 0,
    "InstallDir" TEXT,
    "Lang" INTEGER NOT NULL DEFAULT 0,
    "MaxLicBorrowDuration" INTEGER,
    "ShowLics" INTEGER NOT NULL DEFAULT 0,
    "StartupFolder" TEXT,
    "SyncBeforeProjectStart" INTEGER NOT NULL DEFAULT 0,
    "SystemEnvId" INTEGER NOT NULL DEFAULT 0,
    "TimeoutFlexNetServer" INTEGER,
    "UserConfigDir" TEXT,
    "UserConfigSldreg" TEXT
);
CREATE TABLE "TblSYNCSERVER" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Active" INTEGER,
    "CheckSumValidate" INTEGER,
    "ConfigFile" BLOB,
    "ConfigFileName" TEXT,
    "IsMain" INTEGER NOT NULL DEFAULT 0,
    "RestBase" TEXT,
    "SyncType" INTEGER NOT NULL DEFAULT 0,
    "TxtComment" TEXT,
    "TxtPath" TEXT,
    "TxtServername" TEXT
);
CREATE TABLE "TblSYNCSERVERENVRELATION" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "Active" INTEGER NOT NULL DEFAULT 0,
    "EnvId" INTEGER,
    "Position" INTEGER,
    "SyncServerIntId" INTEGER
);
CREATE TABLE "TblSYSTEMENV" (
    "Id" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "AlwaysShowPaa" INTEGER NOT NULL DEFAULT 0,
    "AuthProvider" TEXT,
    "AuthProviderConfig" BLOB,
    "AuthProviderSignature" TEXT,
    "Autostart" INTEGER NOT NULL DEFAULT 0,
    "CreateDesktopLink" INTEGER NOT NULL DEFAULT 0,
    "Data" TEXT,
    "DefaultLicBorrowDuration" INTEGER,
    "DeleteFromClient" INTEGER,
    "DesktopLinkArguments" TEXT,
    "DesktopLinkDisplayName" TEXT,
    "DesktopLinkExecutionPath" TEXT,
    "DisableSatServer" INTEGER,
    "DisableSupport" INTEGER NOT NULL DEFAULT 0,
    "DisplayInvalidProjects" INTEGER NOT NULL DEFAULT 0,
    "DisplayLangSel" INTEGER NOT NULL DEFAULT 0,
    "DisplayWarnings" INTEGER NOT NULL DEFAULT 0,
    "GetUsedBy" INTEGER NOT NULL DEFAULT 0,
    "HelpUrl" TEXT,
    "ItemsPerPage" INTEGER,
    "LicenseAutoCheckin" INTEGER,
    "LogNoProjectPermissions" INTEGER NOT NULL DEFAULT 0,
    "MaxLicBorrowDuration" INTEGER,
    "PersistentStoolsLws" INTEGER NOT NULL DEFAULT 0,
    "PersistentUserLws" INTEGER NOT NULL DEFAULT 0,
    "SendErrorResult" INTEGER NOT NULL DEFAULT 0,
    "SendResult" INTEGER NOT NULL DEFAULT 0,
    "ShowAutoProjects" INTEGER NOT NULL DEFAULT 0,
    "ShowLics" INTEGER NOT NULL DEFAULT 0,
    "ShowNewVersionNotification" INTEGER NOT NULL DEFAULT 0,
    "StoolsLw" TEXT,
    "StoolsLwMapping" INTEGER NOT NULL DEFAULT 0,
    "StoolsLwPath" TEXT,
    "StoolsServer" TEXT,
    "SyncActive" INTEGER NOT NULL DEFAULT 0,
    "SyncCronType" INTEGER NOT NULL DEFAULT 0,
    "SyncDestination" TEXT,
    "SyncInterval" INTEGER,
    "TimeoutFlexserver" INTEGER,
    "UserApplConfig" TEXT,
    "UserConfigDir" TEXT,
    "UserConfigPro" TEXT,
    "UserLw" TEXT,
    "UserLwMapping" INTEGER NOT NULL DEFAULT 0,
    "UserServer" TEXT
);
CREATE TABLE "TblSYSTEMENVADD" (
    "IntSystemEnvAddId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "IntSystemEnvId" INTEGER,
    "TxtParam" TEXT,
    "TxtParamValue" TEXT
);
CREATE TABLE "TblUnit" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "BlnLocked" INTEGER NOT NULL DEFAULT 0,
    "ChildTyps" TEXT,
    "IntSysEnvId" INTEGER,
    "TxtComment" TEXT,
    "TxtConfigPath" TEXT,
    "TxtUnitName" TEXT,
    "UnitTyp" TEXT
);
CREATE TABLE "TblUSER" (
    "IntUserId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "BlnLocked" INTEGER,
    "GardenorAdmin" INTEGER,
    "IntUserGroupId" INTEGER,
    "TxtComment" TEXT,
    "TxtEmail" TEXT,
    "TxtSutAlias" TEXT,
    "TxtSutAliasLong" TEXT,
    "TxtSutAliasShort" TEXT,
    "TxtUserName" TEXT
);
CREATE TABLE "TblUserRightGroupAssociation" (
    "IntId" INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    "BlnLocked" INTEGER NOT NULL DEFAULT 0,
    "IntRightGroupId" INTEGER NOT NULL DEFAULT 0,
    "IntUserId" INTEGER NOT NULL DEFAULT 0,
    "TxtComment" TEXT
);
INSERT INTO "TblSYSTEMENV" ("Id", "AuthProvider") VALUES (1, 'Windows User');
INSERT INTO "TblSYSTEMCREO" ("Id", "SystemEnvId") VALUES (1, 1);
INSERT INTO "TblSYSTEMCED" ("Id", "SystemEnvId") VALUES (1, 1);
INSERT INTO "TblSYSTEMINV" ("Id", "SystemEnvId") VALUES (1, 1);
INSERT INTO "TblSYSTEMSWX" ("Id", "SystemEnvId") VALUES (1, 1);
INSERT INTO "TblSYSTEMACAD" ("Id", "SystemEnvId") VALUES (1, 1);
INSERT INTO "TblFreeStyleSystemEnv" ("Id", "SystemEnvId") VALUES (1, 1);
INSERT INTO "TblCustomProjectGroup" ("IntId", "GroupType", "Pos", "Name", "Image", "Locked") VALUES (0, -1, -1, 'Favorites', '', 0);
INSERT INTO "TblCustomProjectGroup" ("GroupType", "Pos", "Name", "Image", "Locked") VALUES
    (1, 100, 'Creo Parametric', '', 0),
    (3, 102, 'Creo Simulate', '', 0),
    (4, 103, 'Creo Elements/Direct Modeling', '', 0),
    (5, 104, 'Creo Elements/Direct Drafting', '', 0),
    (6, 150, 'Apps', '', 0),
    (10, 105, 'Inventor', '', 0),
    (15, 106, 'SolidWorks', '', 0),
    (20, 107, 'AutoCAD', '', 0),
    (21, 108, 'AutoCAD Architecture', '', 0),
    (22, 109, 'AutoCAD Mechanical', '', 0),
    (23, 110, 'AutoCAD LT', '', 0),
    (24, 111, 'Install', '', 0),
    (100, 200, 'MathCad', '', 0),
    (101, 300, 'Illustrate', '', 0),
    (104, 400, 'Schematics', '', 0),
    (105, 500, 'KeyShot', '', 0),
    (106, 800, 'GeomagicDesignX', '', 0),
    (107, 600, 'Creo View', '', 0);
