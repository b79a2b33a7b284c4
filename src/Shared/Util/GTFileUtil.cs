using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NLog;

namespace Shared.Util;

public static partial class GTFileUtil
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTFileUtil).ToString());

    /// <summary>
    /// Milliseconds to wait for a network folder to answer (gardenor:networkTimeout).
    /// </summary>
    public static int Timeout { get; set; } = 5000;

    /// <summary>
    /// Path.Combine that skips null parts; a rooted part restarts the path, an empty one adds nothing.
    /// </summary>
    public static string PathCombine(params string[] paths) => Path.Combine(paths.Where(p => p != null).ToArray());

    /// <summary>
    /// UNC paths are checked within Timeout, so an unreachable server does not block.
    /// </summary>
    public static bool DirectoryExists(this string path)
    {
        if (string.IsNullOrWhiteSpace(path))
            return false;
        return path.StartsWith(@"\\") ? NetworkDirectoryExists(path) : Directory.Exists(path);
    }

    /// <summary>
    /// True when the folder answers within Timeout and, if a file name is given, holds that file
    /// at any depth.
    /// </summary>
    public static bool NetworkDirectoryExists(string path, string file = null)
    {
        var check = Task.Run(() => Directory.Exists(path) &&
                                   (string.IsNullOrEmpty(file) || Directory.EnumerateFiles(path, file, SearchOption.AllDirectories).Any()));
        if (check.Wait(Timeout))
            return check.Result;
        Logger.Warn("No answer from {0} within {1} ms", path, Timeout);
        return false;
    }

    /// <summary>
    /// Deletes a file and tells whether it is gone. force clears a read-only flag first; silent
    /// logs a failure at debug level only. Never throws.
    /// </summary>
    public static bool Delete(string file, bool force = false, bool silent = false)
    {
        try
        {
            if (force && File.Exists(file))
                File.SetAttributes(file, FileAttributes.Normal);
            File.Delete(file);
            return true;
        }
        catch (Exception e)
        {
            if (silent) Logger.Debug(e, "Could not delete {0}", file);
            else Logger.Error(e, "Could not delete {0}", file);
            return false;
        }
    }

    /// <summary>
    /// Deletes a folder with its content; a missing folder is left alone. force clears read-only
    /// flags first.
    /// </summary>
    public static void DeleteFolder(string folder, bool force = false)
    {
        if (!Directory.Exists(folder))
            return;
        if (force)
            foreach (var f in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
                File.SetAttributes(f, FileAttributes.Normal);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Copies a file, creating the target folder when it is missing.
    /// </summary>
    public static void Copy(string source, string destination, bool overwrite = false)
    {
        var dir = Path.GetDirectoryName(destination);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        if (overwrite && File.Exists(destination))
            File.SetAttributes(destination, FileAttributes.Normal);
        File.Copy(source, destination, overwrite);
    }

    /// <summary>
    /// An existing file must open for writing; otherwise the nearest existing folder must be writable.
    /// </summary>
    public static bool HasWriteAccessToFile(this string path)
    {
        if (!File.Exists(path))
            return HasWriteAccessToFolder(path);
        try
        {
            using (new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) { }
            return true;
        }
        catch (Exception e)
        {
            Logger.Debug(e);
            return false;
        }
    }

    /// <summary>
    /// Writes and deletes a temporary file in the folder, or in its nearest existing parent.
    /// </summary>
    public static bool HasWriteAccessToFolder(this string path)
    {
        var dir = path;
        while (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            dir = Path.GetDirectoryName(dir);
        if (string.IsNullOrEmpty(dir))
            return false;
        try
        {
            var probe = Path.Combine(dir, Path.GetRandomFileName());
            using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose)) { }
            return true;
        }
        catch (Exception e)
        {
            Logger.Debug(e);
            return false;
        }
    }

    /// <summary>
    /// Reads all lines while other processes keep the file open for writing.
    /// </summary>
    public static string[] ReadNonBlocking(string file, Encoding encoding = null)
    {
        using var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        using var reader = encoding == null ? new StreamReader(stream, true) : new StreamReader(stream, encoding);
        var lines = new List<string>();
        for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            lines.Add(line);
        return lines.ToArray();
    }

    public static string NormalizePath(this string path) => string.IsNullOrEmpty(path) ? path : Path.GetFullPath(path);

    public static bool IsFullPath(string path) => !string.IsNullOrWhiteSpace(path) && Path.IsPathFullyQualified(path);

    /// <summary>
    /// A missing file, another length or another write time counts as different.
    /// </summary>
    public static bool IsDifferent(FileInfo first, FileInfo second)
    {
        first.Refresh();
        second.Refresh();
        return !first.Exists || !second.Exists || first.Length != second.Length || first.LastWriteTimeUtc != second.LastWriteTimeUtc;
    }

    /// <summary>
    /// True when another process holds the file so that it cannot be opened exclusively.
    /// </summary>
    public static bool IsFileLocked(string file)
    {
        try
        {
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            return false;
        }
        catch (IOException)
        {
            return true;
        }
    }

    /// <summary>
    /// A folder may be deleted as a whole only when it is no drive root and neither is nor holds
    /// a system or user profile folder.
    /// </summary>
    public static bool CheckSafeFolder(string folder)
    {
        if (string.IsNullOrWhiteSpace(folder))
            return false;
        var full = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
        if (Path.GetPathRoot(full) is { } root && string.Equals(Path.TrimEndingDirectorySeparator(root), full, StringComparison.OrdinalIgnoreCase))
            return false;
        var prefix = full + Path.DirectorySeparatorChar;
        return new[]
        {
            Environment.SpecialFolder.Windows, Environment.SpecialFolder.System, Environment.SpecialFolder.ProgramFiles,
            Environment.SpecialFolder.ProgramFilesX86, Environment.SpecialFolder.UserProfile, Environment.SpecialFolder.Desktop,
            Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.ApplicationData,
            Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolder.CommonApplicationData
        }.Select(Environment.GetFolderPath).Where(p => !string.IsNullOrEmpty(p)).Select(Path.TrimEndingDirectorySeparator)
         .All(p => !string.Equals(p, full, StringComparison.OrdinalIgnoreCase) && !(p + Path.DirectorySeparatorChar).StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
    }
}
