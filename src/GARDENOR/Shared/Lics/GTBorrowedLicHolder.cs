/*
 * Holds the current user's borrowed licenses, read from a binary registry value at construction
 * and on each ReRead. Each newline-separated entry is split on '+' into a type, a feature name and
 * a dash-separated field carrying a hex start time, a hex duration and an optional version.
 * Expired entries are handed to the license manager's ReturnLicense and are not kept. When the
 * list ends up empty, the Borrow app status is removed. The GetBorrowEndDate overloads look up an
 * end date by name prefix, or the earliest one among several exact names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using NLog;
using Shared.AppStatus;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.Lics;

public class GTBorrowedLicHolder : List<GTBorrowedLic>
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    /// <summary>
    /// The starter context is resolved only when ReRead finds an expired license to return.
    /// </summary>
    private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;

    public GTBorrowedLicHolder()
    {
        ReRead();
    }

    private GTStarterContext StarterContext => _starterContextLazy.Value;

    public DateTime? GetBorrowEndDate(string featureStartsWith, GTLicType t, int version = 0)
    {
        // Returns the first entry whose type matches, whose name starts with the prefix (ignoring
        // case) and whose version is at least the one given; returns null when none matches.
        return this.FirstOrDefault(x => x.LicType == t && x.Name.StartsWith(featureStartsWith, StringComparison.OrdinalIgnoreCase) && x.Version >= version)?.EDate;
    }

    public DateTime? GetBorrowEndDate(IEnumerable<string>? features, GTLicType t, int version = 0)
    {
        DateTime? result = null;
        if (features == null)
        {
            return null;
        }
        // Empty names are skipped, and names without a match are ignored. The result is the
        // earliest end date found: for matches ending at A and at an earlier B, the result is B.
        foreach (var feature in features.Where(f => !f.IsEmpty()))
        {
            try
            {
                var f = this.FirstOrDefault(x => x.LicType == t && string.Equals(x.Name, feature, StringComparison.OrdinalIgnoreCase) && x.Version >= version)?.EDate;
                if (f == null)
                {
                    continue;
                }

                result = result == null || f < result ? f : result;
            }
            catch
            {
                // Because && binds tighter than ||, an error on feature "247" is skipped for any
                // type and on "325" only for Ptc; any other error makes the whole call return
                // null.
                if ( feature == "247" || feature == "325" && t == GTLicType.Ptc)
                {
                    continue;
                }

                return null;
            }
        }

        return result;
    }

    public void ReRead()
    {
        Clear();
        try
        {
            // A missing key, or a value that is not binary, leaves keyValue null, which empties
            // the list.
            byte[]? keyValue = GTRegistryReaderUtil.ReadCurrentUser(
                @"Software\FLEXlm License Manager\Borrow\",
                false)?.GetValue(@"infoborrow") as byte[];

            if (keyValue == null)
            {
                Clear();
                return;
            }

            var backData = Encoding.UTF8.GetString(keyValue);
            var lines = backData.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var s in lines)
            {
                var values = s.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                // Lines with a single part are skipped. A line with exactly two parts makes
                // values[2] throw, and the outer catch then empties the list.
                if (values.Length == 1)
                {
                    continue;
                }
                var t = values[2].Split('-');
                // Both fields are hex second counts; for example "1E" gives 30. They are later
                // added to the Unix epoch in GTBorrowedLic.
                var startDate = Convert.ToInt32(t[0], 16);
                var duration = Convert.ToInt32(t[1], 16);
                var version = 0;
                try
                {
                    // The fifth dash field is parsed as a number and truncated, so "3.5" gives 3.
                    // When that field is missing or unparsable, the version stays 0.
                    version = (int)double.Parse(t[4]);
                }
                catch
                {
                    // ignore
                }

                var l = new GTBorrowedLic(startDate, duration, GetLicType(values[0]), values[1], version);
                // EDate is already in local time, so it is compared with local DateTime.Now.
                if (l.EDate < DateTime.Now)
                {
                    //Return expired licenses
                    StarterContext.LicenseManager.ReturnLicense(l);
                }
                else
                {
                    Add(l);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
            // Any parse error discards every entry read so far, not only the bad line.
            Clear();
        }

        //if there are no borrowed licenses, remove borrow status
        if (Count == 0)
        {
            // Also runs after a failed read, since the catch leaves the list empty.
            GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.Borrow));
        }
    }

    /// <summary>
    /// Only "GENIUS" and "SW_D" are recognised, ignoring case; any other type string, including an
    /// empty one, is classed as Ptc.
    /// </summary>
    private static GTLicType GetLicType(string s)
    {
        if (string.Equals(s, "GENIUS", StringComparison.OrdinalIgnoreCase))
        {
            return GTLicType.Genius;
        }
        if (string.Equals(s, "SW_D", StringComparison.OrdinalIgnoreCase))
        {
            return GTLicType.SolidWorks;
        }

        return GTLicType.Ptc;
    }
}

public class GTBorrowedLic
{
    public GTBorrowedLic(int sDate, int duration, GTLicType t, string name, int version)
    {
        SDate = sDate;
        Duration = duration;
        LicType = t;
        Name = name;
        // The end time is the sum of start and duration in seconds after the Unix epoch, in UTC,
        // then converted to local time. For example, sDate 1000 and duration 86400 give 87400
        // seconds after the epoch.
        EDate = DateTime.UnixEpoch.AddSeconds(sDate + duration).ToLocalTime();
        Version = version;
    }

    public int Duration { get; }
    public DateTime EDate { get; }

    public GTLicType LicType { get; }
    public string Name { get; }
    public int SDate { get; }
    public int Version { get; }
}
