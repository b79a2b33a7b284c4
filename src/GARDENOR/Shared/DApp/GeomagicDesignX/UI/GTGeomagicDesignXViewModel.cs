/*
 * View model that gives the information view a Geomagic Design X project's name and folder
 * settings. The constructor takes the name from the project, sets the project and data folders to
 * one fixed name, and takes the working folder from the app. Setting changes and data fetches do
 * nothing here.
 */
using GARDENOR.Core.DApp.GeomagicDesignX;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using System.Windows;

namespace GARDENOR.Shared.DApp.GeomagicDesignX.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTGeomagicDesignXViewModel : GTGenericInfoViewModel
    {
        public GTGeomagicDesignXViewModel(GTGeomagicDesignXProject project, GTGeomagicDesignXApp app)
        {
            // The folders are the application folder's names that the process and the information view use.
            Name = project.Name;
            ProjectDir = "geomagic_design_x";
            DataDir = "geomagic_design_x";
            // Read once here, so a later change in the app's execution folder needs a new
            // assignment.
            WorkingDir = app.GetExecutionDir();
        }


        public string DataDir { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public string Lang { get; set; }

        public string Name { get; set; }

        public string ProjectDir { get; set; }

        public override int SortPos { get; set; }

        public string WorkingDir { get; set; }

        #region Function

        protected override void ChangeSetting(string propertyName) { }

        /// <summary>
        /// The id is ignored.
        /// </summary>
        public override void FetchData(long id) { }

        #endregion Function





    }
}
