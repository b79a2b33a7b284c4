/*
 * Checks, without running WPF, that the XAML files, the page list in the project file, the page
 * paths the C# code names and the resource keys it looks up all agree. Every check reads files
 * under the solution root, found by climbing from the test output folder to GARDENOR.sln. Files
 * lists the source files and leaves out the excluded folders. Pages gives each page's full path
 * and its build address. Keys collects the x:Key values of one XAML file.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace GARDENOR.Tests;

/// <summary>
/// The screens join to the program through the page list of the build, the addresses the code navigates to and the
/// resource keys it looks up; WPF does not run here, so these joins are checked on the program's own files.
/// </summary>
public class UiLogicTests
{
    /// <summary>
    /// Static field initializers run in the order they are written, so Root has to stay above
    /// Project; otherwise Path.Combine would get a null root and throw.
    /// </summary>
    private static readonly string Root = FindRoot();
    private static readonly string Project = Path.Combine(Root, "src", "GARDENOR");
    private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

    private static string FindRoot()
    {
        // If no parent folder holds GARDENOR.sln, dir ends up null and the dereference throws, so
        // the tests need the solution's folder layout.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir!.FullName, "GARDENOR.sln"))) dir = dir.Parent;
        return dir.FullName;
    }

    /// <summary>
    /// The separators on both sides make "obj" and "i18N" match only whole folder names, so a file
    /// such as "object.xaml" is kept. Anything whose path contains "WindowsApplication1" is
    /// dropped.
    /// </summary>
    private static IEnumerable<string> Files(string pattern) =>
        Directory.EnumerateFiles(Path.Combine(Root, "src"), pattern, SearchOption.AllDirectories)
            .Where(f => !f.Contains("WindowsApplication1") && !f.Contains($"{Path.DirectorySeparatorChar}obj{Path.DirectorySeparatorChar}") && !f.Contains($"{Path.DirectorySeparatorChar}i18N{Path.DirectorySeparatorChar}"));

    /// <summary>
    /// Include values use backslashes, which are turned into '/' before combining. GetFullPath
    /// resolves any ".." segments so the paths compare equal to the enumerated ones. When an item
    /// has a Link, that becomes its address in place of Include.
    /// </summary>
    private static List<(string File, string Address)> Pages() =>
        XDocument.Load(Path.Combine(Project, "GARDENOR.csproj")).Descendants()
            .Where(e => e.Name.LocalName is "Page" or "ApplicationDefinition")
            .Select(e => (Path.GetFullPath(Path.Combine(Project, e.Attribute("Include")!.Value.Replace('\\', '/'))),
                (e.Attribute("Link")?.Value ?? e.Attribute("Include")!.Value).Replace('\\', '/')))
            .ToList();

    /// <summary>
    /// Elements without an x:Key give null, and OfType&lt;string&gt; drops those.
    /// </summary>
    private static HashSet<string> Keys(string xaml) =>
        XDocument.Load(xaml).Descendants().Select(e => e.Attribute(X + "Key")?.Value).OfType<string>().ToHashSet();

    [Fact]
    public void EveryXamlFileIsAPageOfTheBuildAndPairedWithItsCodeBehind()
    {
        var pages = Pages().Select(p => p.File).ToHashSet();
        foreach (var xaml in Files("*.xaml"))
        {
            // The comparison is an exact string match, so a page listed in the project under a
            // differently resolved path still fails here.
            Assert.Contains(xaml, pages);
            // Only the last segment of x:Class is looked for, so "GARDENOR.MainWindow" needs
            // "partial class MainWindow" in the code-behind. The \b keeps "MainWindowX" from
            // matching.
            var cls = XDocument.Load(xaml).Root!.Attribute(X + "Class")?.Value;
            if (cls != null)
                Assert.Matches($@"partial\s+class\s+{cls.Split('.').Last()}\b", File.ReadAllText(xaml + ".cs"));
        }

        // This is the reverse direction: a code-behind that calls InitializeComponent must have
        // its XAML beside it, and cs[..^3] strips the ".cs".
        foreach (var cs in Files("*.xaml.cs").Where(f => File.ReadAllText(f).Contains("InitializeComponent()")))
            Assert.True(File.Exists(cs[..^3]), cs);
    }

    [Fact]
    public void PagesTheCodeNavigatesToAreCompiledAtThatAddress()
    {
        // Both the addresses and the targets are lowercased, so a difference only in letter case
        // does not fail the test.
        var addresses = Pages().Select(p => p.Address.ToLowerInvariant()).ToHashSet();
        // The pattern needs at least one folder segment, so "Configurator/UI/GTProjectUi.xaml" is
        // collected but a bare "MainWindow.xaml" string is not.
        var targets = Files("*.cs").SelectMany(f => Regex.Matches(File.ReadAllText(f), @"""((?:\w+/)+\w+\.xaml)""").Select(m => m.Groups[1].Value)).ToList();

        // A known target must be found; otherwise an empty list would let Assert.All pass without
        // checking anything.
        Assert.Contains("Configurator/UI/GTProjectUi.xaml", targets);
        Assert.All(targets, t => Assert.Contains(t.ToLowerInvariant(), addresses));
    }

    [Fact]
    public void ResourceKeysTheCodeLooksUpAreDefinedInTheAppOrBothThemes()
    {
        var light = Path.Combine(Project, "Shared", "Themes", "LightThemeXml.xaml");
        var dark = Path.Combine(Project, "Shared", "Themes", "DarkThemeXml.xaml");
        var themeName = (string file) => XDocument.Load(file).Root!.Elements().Single(e => e.Attribute(X + "Key")?.Value == "Theme.Name").Value;
        Assert.Equal("LightTheme", themeName(light));
        Assert.Equal("DarkTheme", themeName(dark));
        // Both themes must define the same keys, so switching from one to the other leaves no
        // lookup unresolved.
        Assert.Equal(Keys(light), Keys(dark));

        // Keys seen application-wide come from App.xaml, the light theme (identical to the dark
        // one's) and those that App.xaml.cs assigns through Resources["name"] =.
        var app = Keys(Path.Combine(Project, "App.xaml")).Concat(Keys(light)).Concat(Regex.Matches(
            File.ReadAllText(Path.Combine(Project, "App.xaml.cs")), @"Resources\[""(\w+)""\]\s*=").Select(m => m.Groups[1].Value)).ToHashSet();
        foreach (var cs in Files("*.cs"))
        {
            // A code-behind may also use keys defined in its own XAML file.
            var own = cs.EndsWith(".xaml.cs") && File.Exists(cs[..^3]) ? Keys(cs[..^3]) : [];
            // The lookahead skips assignments such as Resources["k"] = v. Its [^=] still lets a
            // comparison Resources["k"] == v count as a lookup.
            foreach (Match m in Regex.Matches(File.ReadAllText(cs), @"(?:FindResource\s*\(|Resources\[)\s*""([^""]+)""(?!\]\s*=[^=])"))
                Assert.True(app.Contains(m.Groups[1].Value) || own.Contains(m.Groups[1].Value), $"{m.Groups[1].Value} in {cs}");
        }

        // Dotted names such as "Theme.Name" are allowed, and each one must be an application key
        // or defined in the same XAML file.
        foreach (var xaml in Files("*.xaml"))
            foreach (Match m in Regex.Matches(File.ReadAllText(xaml), @"\{(?:Static|Dynamic)Resource ([\w.]+)\}"))
                Assert.True(app.Contains(m.Groups[1].Value) || Keys(xaml).Contains(m.Groups[1].Value), $"{m.Groups[1].Value} in {xaml}");
    }
}
