/*
 * Name and ProcessName differ in wording; ProcessName carries no file extension.
 */
namespace GARDENOR.Shared.DApp.MathCad;

public static class GTMathCadConsts
{
    public const string Name = "MathCad";
    public const string ProcessName = "MathcadPrime";
}
