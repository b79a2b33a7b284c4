/*
 * Builds pipe names that are unique to the executable, role and user, plus the identity token sent
 * with each message.
 */
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Comm;

public static class GTCommUtil
{
    public static string GenerateNamedPipe(string appType)
    {
        try
        {
            var exec = GTAppUtil.GetExecutable();
            // The same executable, app type and user always hash to the same name, so the client
            // and server meet on one pipe. The dashes are stripped from the hash.
            var ret = $"{exec}-{appType}-{Environment.UserName}".AsMd5Hash().Replace("-", "");
            return "GARDENOR" + ret;
        }
        catch
        {
            // Any failure falls back to a single fixed name.
            return "GTSempty";
        }
    }

    internal static string GenerateToken()
    {
        return $"{Environment.UserName}@{Environment.UserDomainName}";
    }
}
