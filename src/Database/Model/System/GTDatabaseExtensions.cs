using Database.Model.Templates.System;

namespace Database.Model.System;

/// <summary>
/// Typed views of entities and view models on the interface their aspect introduces.
/// </summary>
public static class GTDatabaseExtensions
{
    public static IGTStandardSystemEnvs AsInterface(this IGTStandardSystemEnvs item) => item;

    public static IGTCreoSystemEnvs AsInterface(this IGTCreoSystemEnvs item) => item;

    public static IGTCedSystemEnvs AsInterface(this IGTCedSystemEnvs item) => item;

    public static IGTInvSystemEnvs AsInterface(this IGTInvSystemEnvs item) => item;

    public static IGTSwxSystemEnvs AsInterface(this IGTSwxSystemEnvs item) => item;

    public static IGTAcadSystemEnvs AsInterface(this IGTAcadSystemEnvs item) => item;

    public static IGTFreestyleSystemEnvs AsInterface(this IGTFreestyleSystemEnvs item) => item;

    public static IGTAcadProject AsInterface(this IGTAcadProject item) => item;

    public static IGTInvProject AsInterface(this IGTInvProject item) => item;

    public static IGTSwxProject AsInterface(this IGTSwxProject item) => item;

    /// <summary>
    /// Seconds (null counts as 0) as milliseconds.
    /// </summary>
    public static int AsMilliseconds(this int? seconds) => (seconds ?? 0) * 1000;
}
