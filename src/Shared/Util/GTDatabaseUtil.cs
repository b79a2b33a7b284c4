/*
 * Lists database files in a folder, by default the application's database folder. It returns full
 * paths sorted by file name, or an empty list if the folder cannot be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shared.Extensions;

namespace Shared.Util;

internal static class GTDataBaseUtil
{
    public static List<string> SearchDirectory(string dbDir)
    {
        try
        {
            const int numberPart = 1;

            // numberPart skips the backslash, so only the file name is tested and sorted. A name
            // must pass StartsNotWith for "pmm" and end with ".db" or "sqlite", ignoring case.
            return Directory.EnumerateFiles(dbDir)
                .Where(x => x.Substring(x.LastIndexOf("\\", StringComparison.Ordinal) + numberPart)
                                .StartsNotWith("pmm", StringComparison.OrdinalIgnoreCase) &&
                            (x.EndsWith(".db", StringComparison.OrdinalIgnoreCase) ||
                             x.EndsWith("sqlite", StringComparison.OrdinalIgnoreCase)))
                .OrderBy(x => x.Substring(x.LastIndexOf("\\", StringComparison.Ordinal) + numberPart))
                .ToList();
        }
        catch
        {
            return new List<string>();
        }
    }

    public static List<string> SearchForDBs()
    {
        return SearchDirectory(GTAppUtil.GetDatabaseFolder());
    }
}
