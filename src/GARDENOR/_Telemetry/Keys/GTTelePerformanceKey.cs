/*
 * String keys for performance measurements, grouped by application prefix: Creo, Swx, Inv and Ced.
 * Each group has one overall "<App>_Project_Validation" key and step keys
 * "<App>_Validation_<Step>", ending with a ProcessTask step; BuildProjects stands apart.
 */
namespace GARDENOR._Telemetry.Keys;

public static class GTTelePerformanceKey
{
    public const string BuildProjects = "Build_Projects";
    /// <summary>
    /// Creo has seven step keys after its overall key, more than any other group.
    /// </summary>
    public const string CreoValidation  = "Creo_Project_Validation";
    public const string CreoValidationConfigPro  = "Creo_Validation_ConfigPro";
    public const string CreoValidationConfigSup  = "Creo_Validation_ConfigSup";
    public const string CreoValidationConfigUi  = "Creo_Validation_ConfigUi";
    public const string CreoValidationFileHandler  = "Creo_Validation_FileHandler";
    public const string CreoValidationMapKeys  = "Creo_Validation_MapKeys";
    public const string CreoValidationPsfFiles  = "Creo_Validation_PsfFiles";
    public const string CreoValidationProcessTask  = "Creo_Validation_ProcessTask";
    public const string SwxValidation = "Swx_Project_Validation";
    public const string SwxValidationRegFiles = "Swx_Validation_RegFiles";
    public const string SwxValidationProcessTask = "Swx_Validation_ProcessTask";
    public const string InvValidation = "Inv_Project_Validation";
    public const string InvValidationConfig = "Inv_Validation_Config";
    public const string InvValidationConfigUi = "Inv_Validation_ConfigUi";
    public const string InvValidationProcessTask = "Inv_Validation_ProcessTask";
    /// <summary>
    /// Ced has only the overall key and its ProcessTask step.
    /// </summary>
    public const string CedValidation = "Ced_Project_Validation";
    public const string CedValidationProcessTask = "Ced_Validation_ProcessTask";
}
