/*
 * Builds a view model whose name comes from the drafting project and whose working directory comes
 * from the app's execution directory, with fixed project and data folder names; setting changes
 * and data fetches do nothing.
 */
using GARDENOR.Core.DApp.CedDrafting;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.CedDrafting.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTDraftingViewModel : GTGenericInfoViewModel
    {
        public GTDraftingViewModel(GTDraftingProject project, GTDraftingApp app)
        {
            // The folders are the application folder's names that the process and the information view use.
            Name = project.Name;
            ProjectDir = "ced_drafting";
            DataDir = "ced_drafting";
            WorkingDir = app.GetExecutionDir();
        }

        public string DataDir { get; set; }
        /// <summary>
        /// The constructor does not set Lang, so it stays null until assigned.
        /// </summary>
        public string Lang { get; set; }
        public string Name { get; set; }
        public string ProjectDir { get; set; }
        public override int SortPos { get; set; }
        public string WorkingDir { get; set; }
        protected override void ChangeSetting(string propertyName)
        {
        }
        #region Data

        /// <summary>
        /// The id is ignored, so no data loads.
        /// </summary>
        public override void FetchData(long id)
        {
        }
        #endregion

    }
}
