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
    }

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
