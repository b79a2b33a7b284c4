/*
 * Holds Quartz group and job names, and derives a file-syncer job name from a source and
 * destination path pair.
 */
namespace GARDENOR.Shared.Quartz;

internal static class GTJobNameGenerator
{
    public const string FileSyncerGroup = "FileSyncer";
    public const string SyncController = "SyncController";
    public const string CloudRoute = "CloudRoute";

    public static string GetFileSyncerJobName(string source, string destination)
    {
        return (source + destination).GetHashCode().ToString();
    }
}
