/*
 * Holds the display and folder data of one MathCad project as a view model built on the generic
 * information view model. The constructor fills it once from the project and the app, and the
 * remaining properties are plain stored values. The base class's setting and fetch hooks do
 * nothing here.
 */
using GARDENOR.Core.DApp.MathCad;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.MathCad.UI;

/// <summary>
/// PostSharp weaves change notification into the property setters, so these plain setters still
/// notify bound views.
/// </summary>
[NotifyPropertyChanged]
public class GTMathCadModel : GTGenericInfoViewModel
{
    public GTMathCadModel(GTMathCadProject project, GTMathCadApp app)
    {
        // The folders are the application folder's names that the process and the information view use.
        Name = project.Name;
        ProjectDir = "mathcad";
        DataDir = "mathcad";
        // Read once at construction; a later change in the app is not picked up.
        WorkingDir = app.GetExecutionDir();
    }

    string dataDir;

    public string DataDir
    {
        get
        {
            return dataDir;
        }
        set
        {
            dataDir = value;
        }
    }

    /// <summary>
    /// The constructor does not set this, so it stays null until assigned.
    /// </summary>
    string lang;

    public string Lang
    {
        get
        {
            return lang;
        }
        set
        {
            lang = value;
        }
    }

    string name;

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    string projectDir;

    public string ProjectDir
    {
        get
        {
            return projectDir;
        }
        set
        {
            projectDir = value;
        }
    }

    int sortPos;

    /// <summary>
    /// Not set by the constructor, so it sorts as 0 by default.
    /// </summary>
    public override int SortPos
    {
        get
        {
            return sortPos;
        }
        set
        {
            sortPos = value;
        }
    }

    string workingDir;

    public string WorkingDir
    {
        get
        {
            return workingDir;
        }
        set
        {
            workingDir = value;
        }
    }

    protected override void ChangeSetting(string propertyName)
    {
        // Empty
    }


    /// <summary>
    /// The id is ignored; all data comes from the constructor.
    /// </summary>
    public override void FetchData(long id)
    {
        // Empty
    }
}
