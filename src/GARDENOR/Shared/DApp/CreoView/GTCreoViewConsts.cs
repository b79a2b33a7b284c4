/*
 * Name plus ProcessName; unlike the sibling constant classes, this ProcessName includes .exe.
 */
namespace GARDENOR.Shared.DApp.CreoView;

public static class GTCreoViewConsts
{
    public const string Name = "Creo View";
    public const string ProcessName = "pview.exe";
}
