/*
 * Collects log lines per project and writes each project's lines to NLog as one block.
 * GTProjectLogger is a singleton that keys GTProjectLog queues by project type and id. AddMessage
 * appends lines, LogProjectToFile records which projects are to be flushed, and LogAllProjects
 * later removes each recorded project's queue and writes it between a hash rule and a framed
 * footer. GTLogStringBuilder writes its first line as given and prefixes every later line with a
 * timestamp.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Shared.DApp.Generic;
using NLog;

namespace GARDENOR.Shared.Logging;

public class GTProjectLog : ConcurrentQueue<string>
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    public void DoLog(string prjName)
    {
        try
        {
            var sb = new GTLogStringBuilder();
            // The rule is the builder's first line, so it carries no timestamp; every message line
            // after it gets one.
            sb.AppendLine(new string('#', 150));
            foreach (var s in this)
            {
                sb.AppendLine(s);
            }

            sb.AppendLine(LogFooter(prjName));
            // The whole block goes out as a single Info entry; any exception while building or
            // writing it is dropped.
            Logger.Info(sb.ToString());
        }
        catch
        {
            // ignored
        }
    }

    private static string LogFooter(string prjName)
    {
        var sb = new GTLogStringBuilder();
        sb.AppendLine(new string('-', 68));
        var textLine = $"End of project {prjName}";
        // For "Demo" the text is "End of project Demo", which has 19 characters. That gives
        // (66-19)/2 = 23 leading spaces and a tl of 43 characters, so 24 spaces and a "-" follow,
        // making 68.
        var tl = $"-{new string(' ', Math.Max(0, (66 - textLine.Length) / 2))}{textLine}";
        // Pads the line to at least 67 characters and closes it with "-", matching the 68-dash rules above
        // and below.
        var textLine1 = tl + new string(' ', Math.Max(0, 67 - tl.Length)) + "-";
        // Inside this builder the first dash rule gets no timestamp, but this line and the closing
        // rule do.
        sb.AppendLine(textLine1);
        sb.AppendLine(new string('-', 68));
        return sb.ToString();
    }
}

public sealed class GTProjectLogger
{
    private readonly static GTProjectLogger Instance = new();
    private readonly List<Tuple<long, GTProjectType, string>> _loggingQueue;

    private readonly ConcurrentDictionary<GTProjectType, ConcurrentDictionary<long, GTProjectLog>> _projectLogMessageHolder =
        new();

    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    private GTProjectLogger()
    {
        _loggingQueue = new List<Tuple<long, GTProjectType, string>>();
        // Every GTProjectType value gets its dictionary up front, so the indexer lookups below
        // never miss a type.
        foreach (var o in (GTProjectType[])Enum.GetValues(typeof(GTProjectType)))
        {
            _projectLogMessageHolder.TryAdd(o, new ConcurrentDictionary<long, GTProjectLog>());
        }
    }

    public void AddMessage(long prjId, GTProjectType prjType, params string[] messages)
    {
        AddMessage(prjId, prjType, messages.ToList());
    }
    public void AddMessage(long prjId, GTProjectType prjType, GTLogStringBuilder logMessages)
    {
        // The builder's whole text, timestamps included, becomes a single message.
        AddMessage(prjId, prjType, new[] { logMessages.ToString() });
    }
    public void AddMessage(long prjId, GTProjectType prjType, List<string> logMessages)
    {
        // If another thread adds the same id first, TryAdd returns false and the existing log is
        // kept.
        if (!_projectLogMessageHolder[prjType].ContainsKey(prjId))
        {
            _projectLogMessageHolder[prjType].TryAdd(prjId, new GTProjectLog());
        }

        logMessages.ForEach(o =>
        {
            try
            {
                _projectLogMessageHolder[prjType][prjId].Enqueue(o);
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
        });
    }

    public static string[] GenerateHeader(string prjName)
    {
        // Names up to 64 characters are centred. For "Demo", (66-4)/2 = 31 spaces give a
        // 36-character title, padded with 31 spaces and a "-" to 68. Longer names are not centred,
        // and names over 66 characters get only a closing "-", so their line is longer than 68.
        var title = "-" + (prjName.Length > 64 ? prjName : new string(' ', (66 - prjName.Length) / 2) + prjName);
        return new[]
        {
            string.Empty,
            string.Empty,
            new string('-', 68),
            $"-{new string(' ', 66)}-",
            title + (prjName.Length > 66 ? "-" : new string(' ', 67 - title.Length) + "-"),
            $"-{new string(' ', 66)}-",
            new string('-', 68)
        };
    }

    public static GTProjectLogger GetInstance()
    {
        return Instance;
    }

    public bool LogAllProjects()
    {
        try
        {
            // Null entries are skipped, and each project's failure is swallowed so the others are
            // still written. Entries stay in the list, so a later call writes only messages added
            // since the last flush.
            foreach (var (prjId, prjType, prjName) in _loggingQueue.Where(x => x != null))
            {
                try
                {
                    LogProject(prjId, prjType, prjName);
                }
                catch
                {
                    // ignored
                }
            }
        }
        catch
        {
            // ignored
        }

        return true;
    }

    public void LogProjectToFile(long prjId, GTProjectType prjType, string prjName)
    {
        try
        {
            _loggingQueue.Add(new Tuple<long, GTProjectType, string>(prjId, prjType, prjName));
        }
        catch
        {
            // ignored
        }
    }

    private void LogProject(long prjId, GTProjectType prjType, string prjName)
    {
        // TryRemove makes sure a log is written once and then released; an id with no log gives
        // null, and nothing is written for it.
        _projectLogMessageHolder[prjType].TryRemove(prjId, out var x);
        x?.DoLog(prjName);
    }
}

public sealed class GTLogStringBuilder
{
    private readonly System.Text.StringBuilder _sb = new();

    public void AppendLine(string line)
    {
        if (_sb.Length == 0)
        {
            _sb.AppendLine(line);
            return;
        }
        // Timestamp with milliseconds, followed by six spaces before the text.
        _sb.AppendLine($"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}      {line}");
    }

    public override string ToString()
    {
        return _sb.ToString();
    }
}
