/*
 * Copies and deletes files for the syncers and reports each copy's success, lock warning or error,
 * and each failed delete, as a GTAddSyncResultMessage. It also formats sizes and tests whether two
 * files differ by length and UTC write time. A copy takes over the source's write time, so
 * IsDifferent treats the pair as equal on the next run.
 */
using NLog;
using Shared.Messages.Impl;
using Shared.Sync;
using Shared.Sync.Result;

namespace GARDENOR.Sync;

/// <summary>
/// File operations of the synchronisation; each copy or delete is reported with GTAddSyncResultMessage.
/// </summary>
public static class GTSyncFileUtil
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTSyncFileUtil).ToString());
    private static readonly string[] Units = ["B", "KB", "MB", "GB", "TB"];

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or the unit has reached TB, then shows up to
    /// two decimals in the current culture: 1536 gives 1.5 KB, and 1023 gives 1023 B.
    /// </summary>
    public static string GetSizeWithUnit(long size)
    {
        double value = size;
        var unit = 0;
        while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
        {
            value /= 1024;
            unit++;
        }

        return $"{value:0.##} {Units[unit]}";
    }

    /// <summary>
    /// Two files count as equal only when both length and write time match; a missing file reads as
    /// length 0 with DateTime.MinValue.
    /// </summary>
    public static bool IsDifferent(GTFileInfo first, GTFileInfo second) =>
        first.Length != second.Length || first.LastWriteTimeUtc != second.LastWriteTimeUtc;

    public static bool IsDifferent(string first, string second) =>
        IsDifferent(new GTFileInfo(new FileInfo(first)), new GTFileInfo(new FileInfo(second)));

    public static void Copy(string source, string destination, string syncerName)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
            if (File.Exists(destination))
            {
                // Clearing the attributes lets the overwrite succeed on a read-only destination.
                File.SetAttributes(destination, FileAttributes.Normal);
            }

            File.Copy(source, destination, true);
            // Without this line the destination would keep the copy time, and IsDifferent would
            // flag it again on every run.
            File.SetLastWriteTimeUtc(destination, File.GetLastWriteTimeUtc(source));
            GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncSuccess(syncerName, destination, new FileInfo(destination).Length)));
        }
        catch (IOException) when (File.Exists(destination) && Path.GetFileName(destination) == "GARDENOR.exe")
        {
            // The running program holds its exe: the newer one waits beside it as GARDENOR_Update.exe, which the
            // checksum step compares and GARDENORUpdater swaps in at the restart.
            Copy(source, Path.Combine(Path.GetDirectoryName(destination)!, "GARDENOR_Update.exe"), syncerName);
        }
        catch (IOException e) when (File.Exists(destination))
        {
            // Any other IOException while the destination exists is treated as a lock and reported
            // as a warning, not as an error.
            Logger.Warn("File {0} is locked: {1}", destination, e.Message);
            GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncWarning(syncerName, destination, e)));
        }
        catch (Exception e)
        {
            // This branch covers failures where no destination exists and failures that are not IO
            // errors.
            Logger.Error("Error copying {0}: {1}", destination, e.Message);
            GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncError(syncerName, destination, e)));
        }
    }

    public static void Delete(string file, string syncerName)
    {
        try
        {
            // A missing file counts as already deleted; failures are reported as warnings but not
            // logged.
            if (!File.Exists(file)) return;
            File.SetAttributes(file, FileAttributes.Normal);
            File.Delete(file);
            Logger.Debug("Deleted {0} ({1})", file, syncerName);
        }
        catch (Exception e)
        {
            GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncWarning(syncerName, file, e)));
        }
    }

    public static void CreateDirectory(string path) => Directory.CreateDirectory(path);
}
