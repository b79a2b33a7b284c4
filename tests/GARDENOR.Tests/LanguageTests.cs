/*
 * Compares the language keys found by a static scan of the sources with the keys of the English
 * dictionary. The constructor loads every Compile file with its comments blanked out. It indexes
 * string constants, the declared types of members and the members of enums. The test finds each
 * lookup call, and Eval reduces the argument to the set of strings it can hold, recursing through
 * Assigned, Header and Calls. Code, Args, Split, Expr and Close provide the bracket- and
 * literal-aware scanning that all of these share.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace GARDENOR.Tests;

/// <summary>
/// The language keys are read off the Compile items of the build: the lookups (GTLangUtil.GetTranslation and the
/// string extensions Translate/GetTranslation) are followed back through constants, parameters (to the arguments of
/// their callers: the messages' titles and texts, CheckAdvancedExtensions, GTConfigUC, AddNavigationItem and its
/// "_Tooltip" ...), fields and *LangKey properties to their literals. A value that the lookup takes only with a prefix
/// takes the prefixed literals of the lists in the code; a member of a bool or enum type (also through ToString() or
/// an interpolation) takes the type's names. Attribute texts, which show the key itself when it is missing, are left
/// out. The XAML looks up no language key.
/// </summary>
public class LanguageTests
{
    /// <summary>
    /// A regular string literal: escape pairs are skipped, and a line break ends the match.
    /// </summary>
    private const string Lit = @"""(?:[^""\\\n]|\\.)*""";
    /// <summary>
    /// The \G anchor makes the match start exactly at the position Code tests. It covers verbatim
    /// and interpolated strings (with doubled quotes), regular strings and char literals.
    /// </summary>
    private static readonly Regex Str = new(@"\G(?:\$?@\$?""(?:[^""]|"""")*""|\$?""(?:[^""\\\n]|\\.)*""|'(?:[^'\\\n]|\\.)*')");
    /// <summary>
    /// One parameter declaration: the modifier is in group 1 and the name in group 2. Call
    /// arguments such as literals or single names fail this match, and that tells headers apart
    /// from calls.
    /// </summary>
    private static readonly Regex Param = new(@"^(?:\[[^\]]*\]\s*)?((?:this|params|ref|out|in)\s+)?[\w.<>\[\]?]+\s+(\w+)\s*(?:=.*)?$", RegexOptions.Singleline);
    private readonly string _project;
    private readonly Dictionary<string, string> _src;
    /// <summary>
    /// Both lookups are keyed by name across all files. _types maps a member to the last dotted
    /// segment of its declared type.
    /// </summary>
    private readonly ILookup<string, string> _consts, _types;
    /// <summary>
    /// Enum name to member names. When a name is declared twice, only its first declaration is
    /// kept.
    /// </summary>
    private readonly Dictionary<string, string[]> _enums;

    public LanguageTests()
    {
        // Walks up from the output folder to the folder that holds the solution file. If no parent
        // holds it, dir becomes null and the loop fails.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir!.FullName, "GARDENOR.sln"))) dir = dir.Parent;
        var project = _project = Path.Combine(dir.FullName, "src", "GARDENOR");
        // Comments are replaced by a space. Literals are matched first and kept, so // inside a
        // string survives.
        _src = XDocument.Load(Path.Combine(project, "GARDENOR.csproj")).Descendants().Where(e => e.Name.LocalName == "Compile")
            .Select(e => Path.GetFullPath(Path.Combine(project, e.Attribute("Include")!.Value.Replace('\\', '/')))).Distinct()
            .ToDictionary(p => p, p => Regex.Replace(File.ReadAllText(p), $@"(@""(?:[^""]|"""")*""|{Lit}|'(?:[^'\\\n]|\\.)*')|//[^\n]*|/\*.*?\*/",
                m => m.Groups[1].Success ? m.Value : " ", RegexOptions.Singleline));
        var all = string.Join("\n", _src.Values);
        // Only plain literals without quotes inside, and nameof(X), which yields X, are read.
        _consts = Regex.Matches(all, @"\bconst\s+string\s+(\w+)\s*=\s*(?:""([^""]*)""|nameof\((\w+)\))")
            .ToLookup(m => m.Groups[1].Value, m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
        // For example, public GTYesNo? UseGroups { maps UseGroups to GTYesNo.
        _types = Regex.Matches(all, @"\b(?:public|internal|protected|private)\s+(?:(?:virtual|override|static|new)\s+)*([\w.]+)\??\s+(\w+)\s*\{")
            .ToLookup(m => m.Groups[2].Value, m => m.Groups[1].Value.Split('.')[^1]);
        // Attributes are removed and each comma-separated part is cut to its first word, which
        // drops = values and empty trailing parts.
        _enums = Regex.Matches(all, @"\benum\s+(\w+)[^{]*\{([^}]*)\}").GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key,
            g => Regex.Replace(g.First().Groups[2].Value, @"\[[^\]]*\]", "").Split(',').Select(p => Regex.Match(p, @"\w+").Value).Where(p => p != "").ToArray());
    }

    [Fact]
    public void EveryKeyTheCodeLooksUpHasAnEnglishTextAndNoOtherKeyIsShipped()
    {
        var keys = new HashSet<string>();
        foreach (var (f, t) in _src)
        {
            // The match ends at the opening bracket, so Args reads the call's arguments, and the
            // first one is the key.
            foreach (Match m in Regex.Matches(t, @"GTLangUtil\s*\.\s*GetTranslation\s*\("))
                keys.UnionWith(Eval(Args(t, m.Index + m.Length - 1)[0], f, m.Index));
            // The receiver of .Translate( or .GetTranslation( is a literal or a dotted name.
            // Receivers ending in GTLangUtil are left to the loop above.
            foreach (Match m in Regex.Matches(t, $@"({Lit}|[\w.]+)\s*\.\s*(?:Translate|GetTranslation)\s*\(").Where(m => !m.Groups[1].Value.EndsWith("GTLangUtil")))
                keys.UnionWith(Eval(m.Groups[1].Value, f, m.Index));
            // For x.StartsWith("Msg") ? GTLangUtil.GetTranslation(x), every "Msg…" literal inside
            // any brace-enclosed list of string literals counts as a key.
            foreach (Match m in Regex.Matches(t, @"(\w+)\.StartsWith\(""(\w+)""\)\s*\?\s*GTLangUtil\.GetTranslation\(\1\)"))
                keys.UnionWith(_src.Values.SelectMany(s => Regex.Matches(s, @"\{(?:\s*""[^""]*""\s*,?)+\s*\}"))
                    .SelectMany(l => Regex.Matches(l.Value, $@"""({m.Groups[2].Value}\w+)""")).Select(k => k.Groups[1].Value));
        }
        // An empty literal or constant that Eval reaches is not a key.
        keys.Remove("");

        var defined = XDocument.Load(Path.Combine(_project, "i18N", "lang.en.xaml")).Root!.Elements().Select(e => e.Attribute(XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml"))!.Value)
            .Where(k => k != "ResourceDictionaryName").ToList();
        // Sorting keeps the failure message stable. The three assertions check that no key is
        // missing, none is unused and none is defined twice.
        Assert.Empty(keys.Except(defined).Order());
        Assert.Empty(defined.Except(keys).Order());
        Assert.Equal(defined.Count, defined.Distinct().Count());
    }

    /// <summary>The keys an expression at pos of file f can hold.</summary>
    private HashSet<string> Eval(string e, string f, int pos, int depth = 0)
    {
        // The depth cap ends cycles through assignments and callers. Beyond it, an expression
        // yields no keys.
        if (depth > 8) return [];
        // A leading label such as text: is removed, but a :: qualifier is not. Outer parentheses
        // go only when the first one closes at the end, so (a) + (b) stays whole.
        e = Regex.Replace(e.Trim(), @"^\w+\s*:(?!:)\s*", "");
        while (e.StartsWith('(') && Close(e, 0) == e.Length - 1) e = e[1..^1].Trim();
        var top = Code(e, 0).Where(c => c.Depth == 0).Select(c => c.I).ToList();
        // A ? that is not part of ??, ?. or ?[ starts a conditional.
        var q = top.FirstOrDefault(i => e[i] == '?' && !"?.[".Contains(At(e, i + 1)) && At(e, i - 1) != '?', -1);
        var colon = top.FirstOrDefault(i => i > q && e[i] == ':' && At(e, i + 1) != ':' && At(e, i - 1) != ':', -1);
        // Both branches count, and the condition is ignored.
        if (q > 0 && colon > q) return [.. Eval(e[(q + 1)..colon], f, pos, depth + 1), .. Eval(e[(colon + 1)..], f, pos, depth + 1)];
        if (Split(e, "??") is { Count: > 1 } alternatives) return alternatives.SelectMany(a => Eval(a, f, pos, depth + 1)).ToHashSet();
        // The result is the cross product of the parts' value sets, starting from {""}. For "A_" +
        // (b ? "X" : "Y") it gives {A_X, A_Y}, and a part with no known value empties the whole
        // set.
        if (Split(e, "+") is { Count: > 1 } terms)
            return terms.Aggregate(new HashSet<string> { "" }, (acc, term) => Eval(term, f, pos, depth + 1).SelectMany(v => acc.Select(a => a + v)).ToHashSet());
        if (Regex.IsMatch(e, $"^{Lit}$")) return [Regex.Unescape(e[1..^1])];
        // $"A_{x}" is rewritten as "A_" + (x) and then evaluated as a concatenation.
        if (Regex.IsMatch(e, @"^\$""[^""]*""$"))
            return Eval(string.Join(" + ", Regex.Split(e[2..^1], @"(\{[^}]*\})").Where(p => p != "").Select(p => p.StartsWith('{') ? $"({p[1..^1]})" : $"\"{p}\"")), f, pos, depth + 1);
        if (Regex.Match(e, @"^nameof\((\w+)\)$") is { Success: true } nm) return [nm.Groups[1].Value];
        // Only a name, possibly qualified and possibly followed by .ToString(), goes further.
        // Calls and indexers give no keys.
        var m = Regex.Match(e, @"^(?:global::)?([\w.]+\.)?(\w+)(\s*\.ToString\(\))?$");
        if (!m.Success) return [];
        var (n, t) = (m.Groups[2].Value, _src[f]);
        // A constant of that name in the same file wins over every other source.
        var own = Regex.Matches(t, $@"\bconst\s+string\s+{n}\s*=\s*(?:""([^""]*)""|nameof\((\w+)\))").Select(c => c.Groups[1].Success ? c.Groups[1].Value : c.Groups[2].Value).ToHashSet();
        if (own.Count > 0) return own;
        // Mode.Edit gives Edit when the enum Mode has a member Edit.
        if (_enums.GetValueOrDefault(m.Groups[1].Value.TrimEnd('.').Split('.')[^1], []).Contains(n)) return [n];
        // A qualified *LangKey member takes its assignments from every file. Any other name takes
        // constants with that name and, for bool or enum members, the names of the type's values.
        if (m.Groups[1].Success || m.Groups[3].Success)
            return n.EndsWith("LangKey") ? Assigned(n, _src.Keys, depth)
                : [.. _consts[n], .. _types[n].SelectMany(ty => ty == "bool" ? ["True", "False"] : _enums.GetValueOrDefault(ty, []))];
        // An unqualified parameter is traced to the argument at each call site: by name when it is
        // passed as name:, otherwise by position.
        if (Header(t, pos, n) is { } h)
        {
            var p = h.Pars.FindIndex(x => x.Name == n);
            if (h.Pars[p].This || Regex.IsMatch(t, $@"\bclass\s+{h.Method}\s*:\s*[\w.]*Attribute\b")) return [];
            // A private method is searched for only in files whose name before the first dot
            // matches this file's, so partial files such as Name.Part.cs are included.
            return Calls(h.Method, h.Private ? Path.GetFileName(f).Split('.')[0] : "").SelectMany(c =>
                (c.Args.FirstOrDefault(a => Regex.IsMatch(a, $@"^{n}\s*:(?!:)")) ?? (p < c.Args.Count && !Regex.IsMatch(c.Args[p], @"^\w+\s*:(?!:)") ? c.Args[p] : null)) is { } arg
                    ? Eval(arg, c.File, c.Pos, depth + 1) : []).ToHashSet();
        }
        // Otherwise an assignment in this file is used, and failing that, constants with that name
        // from any file.
        var assigned = Assigned(n, [f], depth);
        return assigned.Count > 0 ? assigned : _consts[n].ToHashSet();
    }

    /// <summary>What is assigned to the member n in the files.</summary>
    private HashSet<string> Assigned(string n, IEnumerable<string> files, int depth) => files.Where(af => _src[af].Contains(n))
        .SelectMany(af => Regex.Matches(_src[af], $@"(?<![\w.])(?:[\w.]+\.)?{n}\s*=(?![=>])").Select(a => (af, a)))
        .SelectMany(x => Eval(Expr(_src[x.af], x.a.Index + x.a.Length), x.af, x.a.Index, depth + 1)).ToHashSet();

    /// <summary>The nearest method or constructor before pos with a parameter named name; a private one is called only from its class's files.</summary>
    private static (string Method, List<(string Name, bool This)> Pars, bool Private)? Header(string t, int pos, string name) =>
        Regex.Matches(t[..pos], @"(?:\bprivate\b[^;{}()=\n]*)?\b(\w+)\s*\(").Reverse()
            .Select(h => (h, Args(t, h.Index + h.Length - 1).Select(a => Param.Match(a)).ToList()))
            .Where(h => h.Item2.All(p => p.Success) && h.Item2.Any(p => p.Groups[2].Value == name))
            .Select(h => ((string, List<(string, bool)>, bool)?)(h.h.Groups[1].Value,
                h.Item2.Select(p => (p.Groups[2].Value, p.Groups[1].Value.StartsWith("this"))).ToList(), h.h.Value.StartsWith("private")))
            .FirstOrDefault();

    /// <summary>
    /// Before the name, a word is allowed only if it is a keyword such as new or return, which
    /// rules out declarations like void Foo(. Argument lists made only of parameter declarations
    /// are headers and are dropped.
    /// </summary>
    private IEnumerable<(string File, int Pos, List<string> Args)> Calls(string name, string stem) =>
        from f in _src.Keys.Where(f => _src[f].Contains(name) && (stem == "" || Path.GetFileName(f).Split('.')[0] == stem))
        from Match c in Regex.Matches(_src[f], $@"(?:(?<![\w.])(\w+)\s+)?(?<!\w){name}\s*\(")
        where !c.Groups[1].Success || c.Groups[1].Value is "new" or "return" or "await" or "else" or "throw" or "yield"
        let a = Args(_src[f], c.Index + c.Length - 1)
        where !a.All(Param.IsMatch)
        select (f, c.Index, a);

    /// <summary>Each character outside string and char literals with the bracket depth before it, up to the closing bracket.</summary>
    private static IEnumerable<(int I, int Depth)> Code(string t, int from)
    {
        // Depth counts brackets of every kind. Each character is yielded before the depth changes,
        // so an opening bracket carries the outer depth and its contents the depth plus one.
        var depth = 0;
        for (var i = from; i < t.Length; i++)
        {
            // The character pre-check avoids running Str at every position. Adding s.Length - 1
            // plus the loop's i++ lands just after the literal.
            if ("\"'@$".Contains(t[i]) && Str.Match(t, i) is { Success: true } s)
            {
                i += s.Length - 1;
                continue;
            }
            yield return (i, depth);
            if ("([{".Contains(t[i])) depth++;
            else if (")]}".Contains(t[i]) && --depth < 0) yield break;
        }
    }

    /// <summary>
    /// Returns '\0' outside the string, so checks of neighbouring characters at the ends need no
    /// bounds tests.
    /// </summary>
    private static char At(string e, int i) => i >= 0 && i < e.Length ? e[i] : '\0';

    /// <summary>
    /// For "(a)+(b)", Close from 0 is 2, so Eval does not remove the parentheses.
    /// </summary>
    private static int Close(string t, int open) => Code(t, open).Where(c => c.Depth == 1 && ")]}".Contains(t[c.I])).Select(c => c.I).DefaultIfEmpty(-1).First();

    /// <summary>
    /// Ends at the first ;, comma or closing bracket at top level, or at the end of the text.
    /// Assigned reads the right-hand side of an assignment this way.
    /// </summary>
    private static string Expr(string t, int from) => t[from..Code(t, from).Where(c => c.Depth == 0 && ";,)]}".Contains(t[c.I])).Select(c => c.I).DefaultIfEmpty(t.Length).First()];

    private static List<string> Args(string t, int open)
    {
        var args = new List<string>();
        var start = open + 1;
        // Empty brackets give one empty string, which Param then fails to match, so methods
        // without parameters never count as headers.
        foreach (var (i, d) in Code(t, open).Where(c => c.Depth == 1 && ",)]}".Contains(t[c.I])))
        {
            args.Add(t[start..i].Trim());
            start = i + 1;
            // A comma goes on to the next argument. The matching closing bracket ends the list.
            if (t[i] != ',') break;
        }
        return args;
    }

    private static List<string> Split(string e, string sep)
    {
        var parts = new List<string>();
        var start = 0;
        foreach (var (i, _) in Code(e, 0).Where(c => c.Depth == 0))
            if (i >= start && string.CompareOrdinal(e, i, sep, 0, sep.Length) == 0)
            {
                parts.Add(e[start..i].Trim());
                start = i + sep.Length;
            }
        // Without any separator the result has one element, so Eval's Count > 1 checks fail.
        parts.Add(e[start..].Trim());
        return parts;
    }
}
