/*
 * String keys grouped by kind: setting changes, clicks, error and warning states, and progress
 * events. They are const, so their values are copied into each assembly that uses them, and
 * changing one requires rebuilding those assemblies.
 */
namespace GARDENOR._Telemetry.Keys;

/// <summary>
/// Every value in this group ends in "_Change". The lowercase part of the constant name reappears
/// in the value with underscores, although "ReadOnlyMode" is kept as one word.
/// </summary>
public class GTTeleChangeKey
{
    public const string CreoLangChange = "Creo_Lang_Change";
    public const string CreoStartkeyChange = "Creo_Startkey_Change";
    public const string SwxLangChange = "Swx_Lang_Change";
    public const string InvLangChange = "Inv_Lang_Change";
    public const string InvReadOnlyModeChange = "Inv_ReadOnlyMode_Change";
    public const string CedLangChange = "Ced_Lang_Change";
    public const string UnitChange = "Unit_Change";
}

/// <summary>
/// The first seven keys are general navigation and error-button clicks. The others are grouped by
/// the Creo, Swx, Inv and Ced prefixes, and every value ends in "_Click".
/// </summary>
public class GTTeleClickKey
{
    public const string OrganizationClick = "Organization_Click";
    public const string ConfigurationClick = "Configuration_Click";
    public const string ProjectsClick = "Projects_Click";
    public const string ProjectCollectionsClick = "ProjectCollections_Click";
    public const string ResourcesClick = "Resources_Click";
    public const string SatellitesClick = "Satellites_Click";
    public const string PrjErrorBtnClick = "Prj_Error_Btn_Click";

    public const string CreoAnalyzeBtnClick = "Creo_Analyze_Btn_Click";
    public const string CreoConfigBtnClick = "Creo_Config_Btn_Click";
    public const string CreoBackupBtnClick = "Creo_Backup_Btn_Click";
    public const string CreoProjectReportBtnClick = "Creo_ProjectReport_Btn_Click";
    public const string CreoLicenseBtnClick = "Creo_License_Btn_Click";
    public const string CreoInfoBtnClick = "Creo_Info_Btn_Click";
    public const string CreoSaveBtnClick = "Creo_Save_Btn_Click";
    
    public const string SwxConfigBtnClick = "Swx_Config_Btn_Click";
    public const string SwxBackupBtnClick = "Swx_Backup_Btn_Click";
    public const string SwxLicenseBtnClick = "Swx_License_Btn_Click";
    public const string SwxInfoBtnClick = "Swx_Info_Btn_Click";
    public const string SwxSaveBtnClick = "Swx_Save_Btn_Click";

    public const string InvConfigBtnClick = "Inv_Config_Btn_Click";
    public const string InvConfigUiBtnClick = "Inv_ConfigUi_Btn_Click";
    public const string InvBackupBtnClick = "Inv_Backup_Btn_Click";
    public const string InvInfoBtnClick = "Inv_Info_Btn_Click";
    public const string InvSaveBtnClick = "Inv_Save_Btn_Click";

    public const string CedBackupBtnClick = "Ced_Backup_Btn_Click";
    public const string CedLicenseBtnClick = "Ced_License_Btn_Click";
    public const string CedInfoBtnClick = "Ced_Info_Btn_Click";
    public const string CedSaveBtnClick = "Ced_Save_Btn_Click";
}

/// <summary>
/// Each of the four prefixes has one Error key and one matching Warning key, eight values in total.
/// </summary>
public class GTTeleErrorInfoKey
{
    public const string CreoProjectError = "Creo_Project_Error";
    public const string CreoProjectWarning = "Creo_Project_Warning";

    public const string SwxProjectError = "Swx_Project_Error";
    public const string SwxProjectWarning = "Swx_Project_Warning";

    public const string InvProjectError = "Inv_Project_Error";
    public const string InvProjectWarning = "Inv_Project_Warning";

    public const string CedProjectError = "Ced_Project_Error";
    public const string CedProjectWarning = "Ced_Project_Warning";
}

/// <summary>
/// These keys mark the start and end of a sync and the start of a project. They are plain strings,
/// which fits the string key taken by GTTelemetryProxy.SendStoryLine.
/// </summary>
public class GTTeleInfoKey
{
    public const string SyncStarted = "Sync_Started";
    public const string SyncFinished = "Sync_Finished";
    public const string ProjectStarted = "Project_Started";
}
