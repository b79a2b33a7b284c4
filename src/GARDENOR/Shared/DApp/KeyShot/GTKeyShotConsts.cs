/*
 * Name plus a lower-case ProcessName without extension; Name equals GTKeyVrConsts.Name.
 */
namespace GARDENOR.Shared.DApp.KeyShot;

public static class GTKeyShotConsts
{
    public const string Name = "KeyShot";
    public const string ProcessName = "keyshot";
}
