/*
 * Name is capitalised, while ProcessName is the lower-case form without an extension.
 */
namespace GARDENOR.Shared.DApp.Illustrate;

public static class GTIllustrateConsts
{
    public const string Name = "Illustrate";
    public const string ProcessName = "illustrate";
}
