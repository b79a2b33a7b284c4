/*
 * Builds the information view model for one project. The constructor copies the project's name,
 * sets both folder values to the same literal and takes the working folder from the app. After
 * that, every value is a plain settable property with no checks.
 */
using GARDENOR.Core.DApp.CreoView;

namespace GARDENOR.Shared.DApp.CreoView.UI
{
    [PostSharp.Patterns.Model.NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTCreoViewViewModel : GARDENOR.Shared.DApp.Generic.ViewModel.GTGenericInfoViewModel
    {
        public GTCreoViewViewModel(GTCreoViewProject project, GTCreoViewApp app)
        {
            // The folders are the application folder's names that the process and the information view use.
            Name = project.Name;
            ProjectDir = "creo_view";
            DataDir = "creo_view";
            // Read once at construction, so a later change to the app's execution folder is not
            // picked up here.
            WorkingDir = app.GetExecutionDir();
        }

        private string _dataDir;
        /// <summary>
        /// Stays null until a caller assigns it, because the constructor never sets it.
        /// </summary>
        private string _lang;

        private string _name;
        private string _projectDir;

        /// <summary>
        /// The setters here and below store the value as given, so null or empty strings are
        /// accepted without complaint.
        /// </summary>
        public string DataDir
        {
            get
            {
                return _dataDir;
            }
            set
            {
                {
                    _dataDir = value;
                }
            }
        }

        public string Lang
        {
            get
            {
                return _lang;
            }
            set
            {
                {
                    _lang = value;
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                {
                    _name = value;
                }
            }
        }
        public string ProjectDir
        {
            get
            {
                return _projectDir;
            }
            set
            {
                {
                    _projectDir = value;
                }
            }
        }


        /// <summary>
        /// An auto-property that starts at 0 until a caller sets it.
        /// </summary>
        public override int SortPos { get; set; }
        public string WorkingDir { get; set; }

        protected override void ChangeSetting(string propertyName)
        {
        }

        public override void FetchData(long id)
        {
        }
    }
}
