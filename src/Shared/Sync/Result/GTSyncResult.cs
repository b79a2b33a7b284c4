/*
 * A sync outcome holds the syncer's name, the path and an optional exception. Errors and warnings
 * take an exception, while a success records the file size instead, and the message type wraps any
 * of them as one object.
 */
namespace Shared.Sync.Result;

/// <summary>
/// Outcome of one file or folder of a sync, sent with GTAddSyncResultMessage.
/// </summary>
public abstract class GTSyncResult(string syncerName, string path, Exception e = null)
{
    public string SyncerName { get; } = syncerName;
    public string Path { get; } = path;
    public Exception E { get; } = e;

    /// <summary>
    /// Example: syncer "A", path "x" and exception message "denied" give "A: x denied"; with no
    /// exception the text is just "A: x".
    /// </summary>
    public override string ToString() => $"{SyncerName}: {Path}{(E == null ? "" : " " + E.Message)}";
}

public class GTSyncError(string syncerName, string path, Exception e) : GTSyncResult(syncerName, path, e);

public class GTSyncWarning(string syncerName, string path, Exception e) : GTSyncResult(syncerName, path, e);

public class GTSyncSuccess(string syncerName, string path, long fileSize) : GTSyncResult(syncerName, path)
{
    public long FileSize { get; } = fileSize;
}

public class GTAddSyncResultMessage(GTSyncResult result)
{
    public GTSyncResult Result { get; } = result;
}
