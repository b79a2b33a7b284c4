/*
 * Six members numbered 0 to 5 explicitly; an uninitialised value defaults to ConfigPro.
 */
namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation;

public enum GTDetailType
{
    ConfigPro = 0,
    ConfigSup = 1,
    PreStartBatch = 2,
    StartBatch = 3,
    StopBatch = 4,
    EnvironmentSetting = 5
}
