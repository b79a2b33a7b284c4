/*
 * Name matches GTKeyShotConsts.Name, so only ProcessName tells the two apart.
 */
namespace GARDENOR.Shared.DApp.KeyVR;

public static class GTKeyVrConsts
{
    public const string Name = "KeyShot";
    public const string ProcessName = "keyVR";
}
