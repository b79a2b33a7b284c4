/*
 * Presents a schematics project as a view model for an information view. The constructor copies
 * the project's name and the application's execution directory into bindable properties, and sets
 * the project and data folders to the same relative name. Each property is a plain backing-field
 * pair, so change notification comes from the class attribute rather than from setter code.
 */
using GARDENOR.Core.DApp.Schematics;
using System.Collections.Concurrent;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using MahApps.Metro.Controls;
using PostSharp.Patterns.Model;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GARDENOR.Shared.DApp.Schematics.UI
{
    /// <summary>
    /// PostSharp's aspect injects change notification into these property setters,
    /// including those with explicit bodies.
    /// </summary>
    [NotifyPropertyChanged]
    public class GTSchematicsModel : GTGenericInfoViewModel
    {
        /// <summary>
        /// Both arguments are read only here. The model keeps their values rather than the objects,
        /// so it does not follow later changes to the project or the application.
        /// </summary>
        public GTSchematicsModel(GTSchematicsProject project, GTSchematicsApp app)
        {
            // The folders are the application folder's names that the process and the information view use.
            Name = project.Name;
            ProjectDir = "schematics";
            DataDir = "schematics";
            WorkingDir = app.GetExecutionDir();
        }

        string dataDir;
        /// <summary>
        /// Lang is not set by the constructor, so it stays null until a caller assigns it.
        /// </summary>
        string lang;
        string name;
        string projectDir;
        int sortPos;
        string workingDir;

        public string DataDir
        {
            get => dataDir; set
            {
                dataDir=value;
            }
        }

        public string Lang
        {
            get => lang; set
            {
                lang=value;
            }
        }

        public string Name
        {
            get => name; set
            {
                name=value;
            }
        }

        public string ProjectDir
        {
            get => projectDir; set
            {
                projectDir=value;
            }
        }

        public override int SortPos
        {
            get => sortPos; set
            {
                sortPos=value;
            }
        }

        public string WorkingDir
        {
            get => workingDir; set
            {
                workingDir=value;
            }
        }

        protected override void ChangeSetting(string propertyName)
        {
            
        }

        public override void FetchData(long id)
        {
            
        }
    }
}
