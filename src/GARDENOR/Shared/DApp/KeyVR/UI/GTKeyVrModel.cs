/*
 * Wraps a KeyVR project and app as a bindable info view model, copying the project name, fixed
 * folder names and the app's execution directory at construction.
 */
using GARDENOR.Core.DApp.KeyVR;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using PostSharp.Patterns.Model;


namespace GARDENOR.Shared.DApp.KeyVR.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTKeyVrModel: GTGenericInfoViewModel
    {
        public GTKeyVrModel(GTKeyVrProject project, GTKeyVrApp app)
        {
            // The folders are the application folder's names that the process and the information view use.
            Name = project.Name;
            ProjectDir = "key_vr";
            DataDir = "key_vr";
            // Read once here, so later changes to the app's execution directory are not reflected.
            WorkingDir = app.GetExecutionDir();
        }

        public string DataDir{ get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public string Lang { get; set; }
        public string Name { get; set; }
        public string ProjectDir { get; set; }

        public override int SortPos { get; set; }

        public string WorkingDir{ get; set; }


        /// <summary>
        /// Setting changes trigger no action for this model.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
        }

   
        public override void FetchData(long id)
        {
        }
    }
}
