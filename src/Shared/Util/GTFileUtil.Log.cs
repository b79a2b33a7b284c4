using GARDENOR.Shared.Logging;

namespace Shared.Util;

/// <summary>
/// The write access checks that note a refusal in a project log.
/// </summary>
public static partial class GTFileUtil
{
    public static bool HasWriteAccessToFile(this string path, GTLogStringBuilder log) => Logged(HasWriteAccessToFile(path), path, log, "\t");

    public static bool HasWriteAccessToFolder(this string path, GTLogStringBuilder log, string prefix = "\t") =>
        Logged(HasWriteAccessToFolder(path), path, log, prefix);

    private static bool Logged(bool ok, string path, GTLogStringBuilder log, string prefix)
    {
        if (!ok)
            log?.AppendLine($"{prefix}No write access to {path}");
        return ok;
    }
}
