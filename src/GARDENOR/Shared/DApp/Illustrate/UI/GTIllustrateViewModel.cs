using GARDENOR.Core.DApp.Illustrate;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using PostSharp.Patterns.Threading;
using System.Windows;
using System.Windows.Markup;
using PostSharp.Patterns.Model;
using GARDENOR.Shared.DApp.Generic.ViewModel;

namespace GARDENOR.Shared.DApp.Illustrate.UI
{
    /// <summary>
    /// Each property set raises a change notification so bound screens refresh.
    /// Explicit properties with backing fields are woven as well.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = false)]
    public class GTIllustrateViewModel : GTGenericInfoViewModel
    {
        public GTIllustrateViewModel(GTIllustrateProject project, GTIllustrateApp app)
        {
            // The folders are the application folder's names that the process and the information view use.
            Name = project.Name;
            ProjectDir = "illustrate";
            DataDir = "illustrate";
            WorkingDir = app.GetExecutionDir();
        }

        private string _dataDir;
        private string _lang;
        private string _name;
        private string _projectDir;
        private int _sortPos;
        private string _workingDir;
        public string DataDir { get => _dataDir; set => _dataDir = value; }
        public string Lang { get => _lang; set => _lang = value; }
        public string Name { get => _name; set => _name = value; }
        public string ProjectDir { get => _projectDir; set => _projectDir = value; }
        /// <summary>
        /// Overrides the base sort position so the display order is stored in this entry's own
        /// field and still notifies.
        /// </summary>
        public override int SortPos { get => _sortPos; set => _sortPos = value; }
        public string WorkingDir { get => _workingDir; set => _workingDir = value; }
        /// <summary>
        /// Left empty, so a setting change triggers no extra work here.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
        }

        /// <summary>
        /// Left empty, so fetching by id loads nothing and leaves every field as it was.
        /// </summary>
        public override void FetchData(long id)
        {
        }
    }
}
