using Shared.Enums.SUT;

namespace GARDENOR.Core.DApp.CoCreate;

/// <summary>
/// Values of the Yes/No Modeling system settings as the process names them.
/// </summary>
internal static class GTStoreLayoutFile
{
    public const GTYesNo No = GTYesNo.No;
}

internal static class GTAllowInteraction
{
    public const GTYesNo No = GTYesNo.No;
}

/// <summary>
/// Normal plotting is HPGL plotting switched off (HPGL_PLOTTEN=0).
/// </summary>
internal static class GTHpglPlotten
{
    public const GTYesNo Normal = GTYesNo.No;
}
