using System.Text.RegularExpressions;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR._Telemetry;

public static class GTObfuscationExtensions
{
    public static string ObfuscateComputerName(this string input)
    {
        // The machine name is used as a regex pattern and matched case-insensitively anywhere in
        // the input, for example "pc-07" inside "C:\\PC-07\\log".
        var computerName = Environment.MachineName;
        const string obfuscatedName = @"*****";
        return Regex.Replace(input, computerName, obfuscatedName, RegexOptions.IgnoreCase);
    }

    public static string ObfuscateEmailInString(this string input)
    {
        const string pattern = @"[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}";
        return Regex.Replace(input, pattern, "***@***.***");
    }

    public static string ObfuscateEnvironment(this string input)
    {
        var environment = GTAppUtil.GetAppSystem();
        if (string.IsNullOrEmpty(environment))
            return input;
        var obfuscatedName = @"****";
        // Names longer than four characters keep their first two and last two letters, so
        // "PRODSYS" becomes "PR***YS". Shorter names become "****".
        if (!environment.IsEmpty() && environment.Length > 4)
        {
            var replacementChars = environment.Length - 4;
            var obfuscatedMiddlePart = new string('*', replacementChars);
            obfuscatedName = $"{environment[..2]}{obfuscatedMiddlePart}{environment[(environment.Length - 2)..]}";
        }

        // An empty environment returns early above: as the pattern it would match at every
        // position and insert "****" between every character.
        return Regex.Replace(input, environment, obfuscatedName, RegexOptions.IgnoreCase);
    }

    public static string ObfuscateServerName(this string input)
    {
        // This matches only a UNC prefix at the start of the string: "\\\\fs01\\share\\a.txt"
        // becomes "\\\\*******\\share\\a.txt". Backslashes are not special in the replacement
        // text, so the replacement is inserted literally.
        const string pattern = @"^\\\\[^\\]+\\";
        const string obfuscatedName = @"\\*******\";
        return Regex.Replace(input, pattern, obfuscatedName, RegexOptions.IgnoreCase);
    }

    public static string ObfuscateUsername(this string input)
    {
        // Like the machine name, the Windows user name is used as a case-insensitive pattern.
        var userName = Environment.UserName;
        const string obfuscatedName = @"*******";
        return Regex.Replace(input, userName, obfuscatedName, RegexOptions.IgnoreCase);
    }
}
