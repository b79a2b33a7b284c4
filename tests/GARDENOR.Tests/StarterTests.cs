using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace GARDENOR.Tests;

/// <summary>
/// The Starter's screens reach the project's tools through the row template of the project list and the menu's item
/// templates; WPF does not run here, so these joins are read from the program's own files (the binding paths
/// themselves are checked against the compiled types by BindingTests).
/// </summary>
public class StarterTests
{
    private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
    private static readonly string Project = FindProject();

    private static string FindProject()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir!.FullName, "GARDENOR.sln"))) dir = dir.Parent;
        return Path.Combine(dir.FullName, "src", "GARDENOR");
    }

    private static XElement Template(string xaml, string key) =>
        XDocument.Load(Path.Combine(Project, xaml)).Descendants().Single(e => e.Attribute(X + "Key")?.Value == key);

    // The project list takes its rows from the Creo dictionary's template, which joins the project's
    // favourite command, its error button and its customization UI (options, language, start key, tool buttons).
    [Fact]
    public void ProjectRowsJoinFavouriteErrorsAndTheProjectsCustomizationUi()
    {
        var client = File.ReadAllText(Path.Combine(Project, "Starter", "UI", "GTUserClient.xaml.cs"));
        var key = Regex.Match(client, @"PrjView\.ItemTemplate = \(DataTemplate\)new GARDENOR\.Dict\.GTCreoDict\(\)\[""(\w+)""\]").Groups[1].Value;

        var row = Template(Path.Combine("Dict", "CreoDict.xaml"), key).ToString();

        Assert.Contains("Command=\"{Binding SaveFav}\"", row);
        Assert.Contains("Click=\"Error_Click\"", row);
        Assert.Contains("Value=\"{Binding CustomizationUi}\"", row);
        // A list with both a display path and an item template throws when the template is set.
        var list = XDocument.Load(Path.Combine(Project, "Starter", "UI", "GTUserClient.xaml")).Descendants().Single(e => e.Attribute(X + "Name")?.Value == "PrjView");
        Assert.Null(list.Attribute("DisplayMemberPath"));
    }

    // A menu item that carries only a command (Messages with its badge, the Configurator's Save and Git push)
    // runs it from the main window's item templates.
    [Fact]
    public void MenuItemTemplatesRunTheItemsCommandAndShowTheBadge()
    {
        foreach (var key in new[] { "MenuItemTemplate", "OptionsItemTemplate" })
            Assert.Contains("Command=\"{Binding Command}\"", Template("MainWindow.xaml", key).ToString());
        Assert.Contains("Text=\"{Binding BadgeValue}\"", Template("MainWindow.xaml", "OptionsItemTemplate").ToString());
    }
}
