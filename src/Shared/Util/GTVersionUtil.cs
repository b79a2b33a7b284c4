using System.Diagnostics;
using System.IO;

namespace Shared.Util;

public static class GTVersionUtil
{
    /// <summary>
    /// The file version as one comparable number, 16 bits per part (major highest); 0 for a
    /// missing file.
    /// </summary>
    public static long FileVersionFromExeToLong(string exe)
    {
        if (!File.Exists(exe))
            return 0;
        var v = FileVersionInfo.GetVersionInfo(exe);
        return ((long)v.FileMajorPart << 48) | ((long)v.FileMinorPart << 32) | ((long)v.FileBuildPart << 16) | (uint)v.FilePrivatePart;
    }
}
