/*
 * Static extension helpers: collection and string checks, environment-placeholder formatting,
 * Windows ACL checks on directories, float and colour interpolation, and expansion of %NAME%
 * placeholders. The directory checks build on each other: IsWritable walks the ACL for write
 * rights, then calls IsReadable on the same directory, and falls back to TestForMappedDrive, which
 * asks GTDriveUtil for the drive type. ResolveSettings and the public ResolveSetting both end in
 * the private ResolveSetting. It first lets the system expand placeholders, then resolves what
 * remains against a process's own environment block when one is given.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using NLog;
using Shared.Sync;
using Shared.Util;
using Url = System.Uri;

namespace Shared.Extensions
{
    public static class GTExtensions
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     Adds a range of elements to the end of a concurrent queue.
        /// </summary>
        /// <typeparam name="T">The type of the elements of <paramref name="toAdd" />.</typeparam>
        /// <param name="this">The queue to which the elements should be added.</param>
        /// <param name="toAdd">The enumerable of elements to be added.</param>
        public static void AddRange<T>(this ConcurrentQueue<T> @this, IEnumerable<T> toAdd)
        {
            // Both arguments are checked before anything is enqueued, so a null argument leaves
            // the queue untouched.
            if (@this == null)
                throw new ArgumentNullException(nameof(@this));
            if (toAdd == null)
                throw new ArgumentNullException(nameof(toAdd));

            // Elements are enqueued one at a time, so a concurrent consumer can dequeue some of
            // the range before the rest is added.
            foreach (var element in toAdd) @this.Enqueue(element);
        }

        public static IEnumerable<GTFileInfo> AsGtFileInfo(this IEnumerable<FileInfo> infos)
        {
            // ToList makes the wrapping eager: every FileInfo is wrapped once here rather than on
            // each enumeration.
            return infos.Select(info => new GTFileInfo(info)).ToList();
        }

        public static string AsMd5Hash(this string s)
        {
            // Null or whitespace-only input gives the literal "empty" instead of a hash. Otherwise
            // the bytes come from Encoding.Default, whose encoding depends on the runtime, and the
            // 16-byte digest becomes 16 uppercase hex pairs joined by hyphens (47 characters).
            return s.IsEmpty() ? "empty" :
                BitConverter.ToString(MD5.Create().ComputeHash(Encoding.Default.GetBytes(s)));
        }

        public static string AsPowerShellEnv(this string str)
        {
            // Example: "PATH" becomes "${env:PATH}".
            return "${env:" + str + "}";
        }

        public static string AsPtcEnv(this string str)
        {
            // Example: "PATH" becomes "$PATH".
            return "$" + str;
        }

        public static string AsSystemEnv(this string str)
        {
            // Example: "PATH" becomes "%PATH%", the form that ResolveSetting expands.
            return "%" + str + "%";
        }

        public static bool ContainsIgnoreCase(this IEnumerable<string> @this, string? find)
        {
            if (find == null)
                throw new ArgumentNullException(nameof(find));
            if (@this == null)
                throw new ArgumentNullException(nameof(@this));

            // The comparison is ordinal and case-insensitive, so "ABC" matches "abc". ToArray
            // enumerates the whole sequence before searching, even if the first entry matches.
            return Array.Exists(@this.ToArray(), entry => find.Equals(entry, StringComparison.OrdinalIgnoreCase));
        }

        public static bool ContainsOne<T>(this List<T> @this, params T[] args)
        {
            if (@this == null)
                throw new ArgumentNullException(nameof(@this));

            if (args == null)
                throw new ArgumentNullException(nameof(args));

            // True if at least one of args is in the list by default equality; an empty args array
            // gives false.
            return Array.Exists(args, @this.Contains);
        }

        /// <summary>
        /// Uses Unicode categories, so accented letters and non-Latin digits count as well.
        /// </summary>
        public static bool HasNumberOrLetter(this string input) => input.Any(char.IsLetterOrDigit);

        /// <summary>
        ///     indicates whether the specified string is null, empty or consists only of white-space characters.
        /// </summary>
        public static bool IsEmpty(this string? str) => string.IsNullOrWhiteSpace(str);

        public static bool IsNotEmpty(this string? str) => !str.IsEmpty();

        /// <summary>
        ///     Check if a List is either null or has zero items
        /// </summary>
        /// <typeparam name="T">Anything you want</typeparam>
        /// <param name="list">this List</param>
        /// <returns>True if the List is either null or has zero items (rows)</returns>
        public static bool IsNullOrEmpty<T>(this List<T> list) => list == null || !list.Any();

        /// <summary>
        /// Dictionary counterpart of the list check: null or Count of zero.
        /// </summary>
        public static bool IsNullOrEmpty<TKey, TValue>(this IDictionary<TKey, TValue> dict) => dict == null || dict.Count == 0;

        /// <summary>
        /// Walks the directory's explicit and inherited ACL rules that name the current user's SID
        /// or one of the user's groups. Any such Deny rule carrying a read-related right makes the
        /// result false immediately. Otherwise the result is true only if at least one such Allow
        /// rule grants one. Any failure while reading the ACL or the identity gives false.
        /// </summary>
        public static bool IsReadable(this DirectoryInfo me)
        {
            WindowsIdentity currentUser;
            var hasReadAccess = false;
            AuthorizationRuleCollection rules;
            try
            {
                rules = me.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
                currentUser = WindowsIdentity.GetCurrent();
            }
            catch
            {
                return false;
            }

            // With no user SID, the empty string matches no rule identity, so only group rules can
            // apply.
            var userSid = currentUser.User?.Value ?? string.Empty;

            // When the identity has no group list, the filter rejects every rule and the method
            // returns false.
            foreach (var rule in rules.Cast<FileSystemAccessRule>().Where(rule =>
                         (currentUser.Groups != null) &&
                         ((rule.IdentityReference.ToString() == userSid) ||
                          currentUser.Groups.Contains(rule.IdentityReference))))
            {
                // HasFlag on a composite right such as Read needs all of its bits, but the single
                // rights are tested too. A Deny rule holding only ReadPermissions therefore
                // already makes the directory unreadable. Because a Deny returns at once while an
                // Allow only sets a flag, a Deny wins regardless of rule order.
                if (rule.FileSystemRights.HasFlag(FileSystemRights.Read) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadAndExecute) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ListDirectory) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadExtendedAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadPermissions))
                    if (rule.AccessControlType == AccessControlType.Deny)
                        return false;

                if (rule.FileSystemRights.HasFlag(FileSystemRights.Read) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadAndExecute) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ListDirectory) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadExtendedAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.ReadPermissions))
                    if (rule.AccessControlType == AccessControlType.Allow)
                        hasReadAccess = true;
            }


            return hasReadAccess;
        }

        public static bool IsUncDrive(this string info)
        {
            try
            {
                // A string that GTFileUtil.PathCombine rejects with any exception is reported as
                // not UNC.
                _ = GTFileUtil.PathCombine(info, "test");
            }
            catch
            {
                return false;
            }

            // Example: "\\server\share" parses as an absolute UNC URI and gives true; "C:\dir" is
            // absolute but not UNC and gives false.
            return Url.TryCreate(info, UriKind.Absolute, out var url) && url.IsUnc;
        }

        /// <summary>
        ///     Check if a URL is valid
        /// </summary>
        /// <param name="url">The URL</param>
        /// <param name="httpsAllowed">Allow encrypted URLs</param>
        /// <returns>true / false</returns>
        public static bool IsValidHttpUrl(this string? url, bool httpsAllowed = true)
        {
            // Check if URL is valid
            if (!Url.TryCreate(url, UriKind.Absolute, out var uriResult))
                return false;

            // Check if plain HTTP allowed
            if (uriResult.Scheme == Url.UriSchemeHttp)
                return true;

            // Encrypted HTTPS URL
            return httpsAllowed && uriResult.Scheme == Url.UriSchemeHttps;
        }

        public static bool IsValidPath(this string? pathString)
        {
            if (pathString == null)
                return false;

            var invalidChars = new[] {'/', '*', '?', '\"', '<', '>', '|'};
            // Splitting on the forbidden characters yields more than one part only if at least one
            // is present. Forward slashes are rejected, while backslashes and ':' pass, so
            // "C:\temp" continues and "C:/temp" fails.
            if (pathString.Split(invalidChars).Length > 1)
                return false;

            return Url.TryCreate(pathString, UriKind.RelativeOrAbsolute,
                       out var pathUri)
                   && pathUri != null;
        }

        /// <summary>
        /// Uses the same ACL walk as IsReadable, but for write rights, and reports through
        /// writeAllow and writeDeny which kind of matching rule was seen. If the ACL cannot be
        /// read, it returns false with both outputs false and skips the drive fallback.
        /// </summary>
        public static bool IsWritable(this DirectoryInfo me, out bool writeAllow, out bool writeDeny)
        {
            WindowsIdentity currentUser;
            writeAllow = false;
            writeDeny = false;
            AuthorizationRuleCollection rules;
            try
            {
                rules = me.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
                currentUser = WindowsIdentity.GetCurrent();
            }
            catch
            {
                return false;
            }

            var userSid = currentUser.User?.Value ?? string.Empty;

            foreach (var rule in rules.Cast<FileSystemAccessRule>().Where(rule =>
                         (currentUser.Groups != null) &&
                         ((rule.IdentityReference.ToString() == userSid) ||
                          currentUser.Groups.Contains(rule.IdentityReference))))
            {
                if (rule.FileSystemRights.HasFlag(FileSystemRights.Write) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.WriteAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.CreateFiles) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.WriteExtendedAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.AppendData) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.CreateFiles))
                    if (rule.AccessControlType == AccessControlType.Deny)
                    {
                        // A matching Deny ends the check before the mapped-drive fallback, so even
                        // a network path returns false here.
                        writeDeny = true;
                        return false;
                    }

                if (rule.FileSystemRights.HasFlag(FileSystemRights.Write) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.WriteAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.CreateFiles) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.WriteExtendedAttributes) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.AppendData) ||
                    rule.FileSystemRights.HasFlag(FileSystemRights.CreateFiles))
                    if (rule.AccessControlType == AccessControlType.Allow)
                        writeAllow = true;
            }

            // IsReadable reads the ACL a second time; write access counts only when read access is
            // also granted.
            if (IsReadable(me) && writeAllow)
                return true;

            // Paths on network or unknown-type drives are treated as writable whatever their ACL
            // showed. Example: a share whose ACL grants the user nothing ends here with writeAllow
            // true and a true result.
            if (TestForMappedDrive(me.FullName))
            {
                writeAllow = true;
                writeDeny = false;
                return true;
            }

            return false;
        }


        /// <summary>
        ///     Returns the translated value
        /// </summary>
        /// <param name="start">Starting value</param>
        /// <param name="end">Ending value</param>
        /// <param name="amount">percentage amount of change</param>
        /// <returns>Returns the translated value</returns>
        public static float Lerp(this float start, float end, float amount)
        {
            // Computes start + (end - start) * amount. amount is not clamped: 10f.Lerp(20f, 0.25f)
            // gives 12.5, 0 gives start, 1 gives end, and 1.5 extrapolates to 25.
            var compareVal = end - start;
            var movementVal = compareVal * amount;
            return start + movementVal;
        }

        /// <summary>
        ///     Returns the translated color
        /// </summary>
        /// <param name="colour">Starting Color</param>
        /// <param name="to">Ending Color</param>
        /// <param name="amount">Amount to change</param>
        /// <returns>Returns the translated color</returns>
        public static System.Drawing.Color Lerp(this System.Drawing.Color colour, System.Drawing.Color to, float amount)
        {
            var r0 = colour.R;
            var g0 = colour.G;
            var b0 = colour.B;
            var r1 = to.R;
            var g1 = to.G;
            var b1 = to.B;
            // The byte channels widen to float and use the float overload; the cast back
            // truncates. Example: red 0 to 255 at 0.5 gives 127.5, stored as 127.
            var r = (byte) Lerp(r0, r1, amount);
            var g = (byte) Lerp(g0, g1, amount);
            var b = (byte) Lerp(b0, b1, amount);
            // Only RGB is interpolated; FromArgb with three values yields a fully opaque colour,
            // so both inputs' alpha is dropped.
            return System.Drawing.Color.FromArgb(r, g, b);
        }


        /// <summary>
        ///     Remove special chars to avoid CA injection
        /// </summary>
        public static string RemoveSpecialCharacters(this string str)
        {
            // Keeps ASCII digits, ASCII letters, '.', '_' and '-', and turns every other character
            // into a space, so the length is unchanged. Example: "a/b ü" becomes "a b  ".
            var sb = new StringBuilder();
            foreach (var c in str)
                if ((c is >= '0' and <= '9') || (c is >= 'A' and <= 'Z') || (c is >= 'a' and <= 'z') ||
                    (c == '.') || (c == '_') || (c == '-'))
                    sb.Append(c);
                else
                    sb.Append(' ');
            return sb.ToString();
        }

        public static string RemoveSpecialCharactersWithReplace(this string str, char replace)
        {
            // Same allowed set as RemoveSpecialCharacters, but with a caller-chosen replacement:
            // "a/b" with '_' becomes "a_b".
            var sb = new StringBuilder();
            foreach (var c in str)
                if ((c is >= '0' and <= '9') || (c is >= 'A' and <= 'Z') || (c is >= 'a' and <= 'z') ||
                    (c == '.') || (c == '_') || (c == '-'))
                    sb.Append(c);
                else
                    sb.Append(replace);
            return sb.ToString();
        }

        /// <summary>
        ///     Returns a new process, with resolved path Settings
        /// </summary>
        /// <param name="p">process, tit should be resolved</param>
        /// <returns>Process with resolved Path</returns>
        public static System.Diagnostics.Process ResolveSettings(this System.Diagnostics.Process p)
        {
            // Resolved values are collected first and written back afterwards, because changing
            // EnvironmentVariables while enumerating it would break the enumeration. It also means
            // every value resolves against the original, unmodified block. Whitespace-only values
            // are stored as "". The same Process instance is changed and returned.
            var resolvedSettings = new Dictionary<string, string>();

            foreach (System.Collections.DictionaryEntry startInfoEnvVar in p.StartInfo.EnvironmentVariables)
                resolvedSettings[(string) startInfoEnvVar.Key] =
                    ((string) startInfoEnvVar.Value).IsEmpty() ? "" : ResolveSetting((string) startInfoEnvVar.Value, p);

            foreach (var kvp in resolvedSettings)
                p.StartInfo.EnvironmentVariables[kvp.Key] = kvp.Value;

            return p;
        }

        public static bool StartsNotWith(this string @this, string value, StringComparison comparisonType)
        {
            return !@this.StartsWith(value, comparisonType);
        }

        public static bool StartsNotWith(this string @this, string value, bool ignoreCase,
            System.Globalization.CultureInfo culture) => !@this.StartsWith(value, ignoreCase, culture);

        /// <summary>
        /// This overload uses the current culture's comparison rules, unlike an ordinal check.
        /// </summary>
        public static bool StartsNotWith(this string @this, string value) => !@this.StartsWith(value);

        public static bool StartsWith(this string s, IEnumerable<string> list) =>
            s != null && list.Any(s.StartsWith);

        public static string TrimEnd(this string target, List<string> trimStrings)
        {
            // Each non-empty string is stripped repeatedly from the end, in list order, and
            // earlier entries are not revisited. Example: "a.txt.bak.bak" with [".bak", ".txt"]
            // gives "a", but with [".txt", ".bak"] it gives "a.txt".
            if (!trimStrings.Any()) return target;

            var retVal = target;
            // Empty strings are skipped because EndsWith("") is always true and would loop
            // forever.
            foreach (var trimString in trimStrings.Where(trimString => trimString != ""))
            {
                while (retVal.EndsWith(trimString))
                    retVal = retVal[..^trimString.Length];
            }

            return retVal;
        }

        public static string TrimStart(this string target, List<string> trimStrings)
        {
            // Mirror of TrimEnd for prefixes, removed repeatedly in list order; null or empty
            // entries are skipped for the same looping reason.
            if (!trimStrings.Any()) return target;

            var retVal = target;
            foreach (var trimString in trimStrings.Where(trimString => !string.IsNullOrEmpty(trimString)))
                while (retVal.StartsWith(trimString))
                    retVal = retVal[trimString.Length..];

            return retVal;
        }

        private static bool ContainsHomeOrTemp(string settingToResolve)
        {
            // Upper-casing makes the placeholder test case-insensitive. A single match blocks
            // system expansion for the whole string, so other %NAME% tokens in it are left for the
            // process lookup.
            var settingToResolveUpper = settingToResolve.ToUpper();

            return settingToResolveUpper.Contains("%HOMEDRIVE%") || settingToResolveUpper.Contains("%HOMEPATH%") ||
                   settingToResolveUpper.Contains("%HOME%") || settingToResolveUpper.Contains("%TMP%") ||
                   settingToResolveUpper.Contains("%TEMP%") || settingToResolveUpper.Contains("%PRO_DIRECTORY%") ||
                   settingToResolveUpper.Contains("%PRO_MACHINE_TYPE%") ||
                   settingToResolveUpper.Contains("%GARDENOR_SERVER_DIR%");
        }

        /// <summary>
        /// With no process, only system expansion applies; tokens left over are replaced by
        /// themselves and stay unchanged.
        /// </summary>
        public static string ResolveSetting(this string settingToResolve) => ResolveSetting(settingToResolve, null);

        private static string ResolveSetting(string settingToResolve, System.Diagnostics.Process p)
        {
            if (settingToResolve.IsEmpty())
                return settingToResolve;

            var charsToTrim = new[] {'%'};
            var startIndex = -1;
            var counter = 0;
            //if they contain %HOMEDRIVE% or %HOMEPATH% or %HOME or %TMP% or %TEMP% then no expand because it is Genius specific. 
            var result = ContainsHomeOrTemp(settingToResolve)
                ? settingToResolve
                : Environment.ExpandEnvironmentVariables(settingToResolve);

            try
            {
                // Each pass finds the next pair of '%' after startIndex and replaces the token
                // between them. The counter allows at most 21 passes, which stops self-referencing
                // values such as X=%X% from restarting forever.
                while ((startIndex + 1 <= result.Length) && (result.IndexOf('%', startIndex + 1) > -1) && (counter <= 20))
                {
                    counter++;
                    var startEnv = result.IndexOf('%', startIndex + 1);
                    startIndex = result.IndexOf('%', startEnv + 1);
                    // If no closing '%' exists, startIndex becomes -1 and the length is 0 -
                    // startEnv. A lone '%' at position 0 gives 0 and breaks; any later lone '%'
                    // gives a negative length, so Substring throws and the catch returns the text
                    // resolved so far.
                    var lenghtEnv = startIndex - startEnv + 1;
                    if (lenghtEnv == 0) break;
                    var env = result.Substring(startEnv, lenghtEnv);
                    var envKey = env.Trim(charsToTrim);

                    var envVal = env;
                    // Example: "%X%\bin" with process variable X = "C:\x" finds the token "%X%",
                    // replaces it to give "C:\x\bin", and restarts at -1. Without a match, the
                    // token replaces itself and scanning continues after its closing '%'.
                    if ((p != null) && p.StartInfo.EnvironmentVariables.ContainsKey(envKey))
                    {
                        envVal = p.StartInfo.EnvironmentVariables[envKey];
                        //Force start over. Maybe the environment variable contain variables them self
                        startIndex = -1;
                    }

                    // Replace swaps every occurrence of the token, not only the one just found.
                    result = result.Replace(env, envVal);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        private static bool TestForMappedDrive(string fullName)
        {
            try
            {
                // Network and Unknown drive types count as mapped. A WMI ManagementException is
                // logged at debug level and gives false; any other exception propagates to the
                // caller.
                var driveType = GTDriveUtil.GetPathDriveType(fullName);
                return driveType is DriveType.Network or DriveType.Unknown;
            }
            catch (ManagementException me)
            {
                Logger.Debug(me);
            }

            return false;
        }
    }
}
