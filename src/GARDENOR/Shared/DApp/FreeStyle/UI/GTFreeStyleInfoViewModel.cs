using GARDENOR.Core.DApp.FreeStyle;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.FreeStyle.UI;
/// <summary>
/// PostSharp raises PropertyChanged for every auto-property setter here, so plain auto-properties
/// are enough for bound views to refresh.
/// </summary>
[NotifyPropertyChanged]
public class GTFreeStyleInfoViewModel : GTGenericInfoViewModel
{
    public GTFreeStyleInfoViewModel(GTFreeStyleProject project, GTFreeStyleApp app)
    {
        Prj = project;
        Name = project.Name;
        Executable = app.GetExecutionFile();
        CommandArgs = project.Prj.CommandArgs;
        ProjectDir = project.Prj.ProjectDir;
        DataDir = project.Prj.DataDir;
        WorkingDir = app.GetExecutionDir();
        // The information view's drop-downs; "project" and "data" entries open under the application's
        // folders, "setting" entries are resolved as settings.
        AppInfo = new(KeyValuePair.Create("setting", Executable), KeyValuePair.Create("setting", WorkingDir));
        PrjInfo = new(KeyValuePair.Create("project", ProjectDir));
        DataInfo = new(KeyValuePair.Create("data", DataDir));
        SystemInfo = new(KeyValuePair.Create("setting", CommandArgs));
    }

    public GTFreeStyleInfoList AppInfo { get; }
    public GTFreeStyleInfoList PrjInfo { get; }
    public GTFreeStyleInfoList DataInfo { get; }
    public GTFreeStyleInfoList SystemInfo { get; }
    /// <summary>
    /// The drop-downs stay open to the mouse, so a double-click on an entry reaches OpenFolder.
    /// </summary>
    public bool IsAppInfoSelectable { get; } = true;
    public bool IsPrjInfoSelectable { get; } = true;
    public bool IsDataInfoSelectable { get; } = true;
    public bool IsSystemInfoSelectable { get; } = true;
    /// <summary>
    /// A freely configured program has no languages: the view's language list stays empty and disabled.
    /// </summary>
    public List<string> Provider { get; } = [];
    public string Option { get; set; }
    public bool ContainsActiveLanguages => Provider.Count > 0;

    public string CommandArgs { get; set; }
    public string DataDir { get; set; }
    public string Dir { get; set; }
    public string ErrorMsg { get; set; }
    public string Executable { get; set; }
    public bool HasErrors { get; set; }
    public bool HasWarnings { get; set; }
    public string Information { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// The project this entry describes; the information view resolves its settings through its app.
    /// </summary>
    public GTFreeStyleProject Prj
    {
        get;
    }

    public string ProjectDir { get; set; }
    public override int SortPos { get; set; }
    public string WarningMsg { get; set; }
    public string WorkingDir { get; set; }
    /// <summary>
    /// Empty on purpose: setting changes here are neither stored nor forwarded.
    /// </summary>
    protected override void ChangeSetting(string propertyName)
    {
    }

    /// <summary>
    /// Does nothing; the id is ignored and no data is loaded.
    /// </summary>
    public override void FetchData(long id)
    {
    }
}

/// <summary>
/// Entries of one drop-down of the information view (Key tells how the view opens the Value); the first is shown.
/// </summary>
public class GTFreeStyleInfoList : List<KeyValuePair<string, string>>
{
    public GTFreeStyleInfoList(params KeyValuePair<string, string>[] entries) : base(entries)
    {
        SelectedItem = entries[0];
    }

    public KeyValuePair<string, string> SelectedItem { get; set; }
}
