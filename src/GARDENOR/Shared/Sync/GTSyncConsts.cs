/*
 * String constants "destination" and "type", kept in one place so keys match.
 */
namespace GARDENOR.Shared.Sync;

public static class GTSyncConsts
{
    public const string Destination = "destination";
    public const string Type = "type";
}
