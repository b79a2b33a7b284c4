using System;
using System.Collections.Generic;
using System.IO;
using NLog;

namespace Shared.Util;

public static class GTPathUtil
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTPathUtil).ToString());

    /// <summary>
    /// The folder above path, a trailing separator ignored; null above a root. Null or empty throws, which ends
    /// the install-root searches that walk upward until the executable is found.
    /// </summary>
    public static string GetParentDirectory(this string path) =>
        string.IsNullOrEmpty(path) ? throw new ArgumentException("No path", nameof(path)) : Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(path));

    /// <summary>
    /// Subfolders of path matching pattern, the path itself excluded. Folders that cannot be read
    /// are logged under the syncer's name and skipped with everything below them.
    /// </summary>
    public static List<string> GetDirectoriesSafe(string name, string path, string pattern, SearchOption option)
    {
        var result = new List<string>();
        var pending = new Stack<string>();
        pending.Push(path);
        while (pending.Count > 0)
        {
            var dir = pending.Pop();
            try
            {
                foreach (var sub in Directory.EnumerateDirectories(dir))
                {
                    if (option == SearchOption.AllDirectories)
                        pending.Push(sub);
                }
                result.AddRange(Directory.EnumerateDirectories(dir, pattern));
            }
            catch (Exception e) when (e is UnauthorizedAccessException or IOException)
            {
                Logger.Warn("{0}: cannot read folder {1}: {2}", name, dir, e.Message);
            }
        }
        return result;
    }
}
