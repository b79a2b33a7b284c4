/*
 * Lists the projects returned by GetAllProjectsRestricted from the SUT database as a collection
 * for drag and drop, loaded in the constructor and reloadable through Fetch.
 */
using GARDENOR.Shared.DB.DTO;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel.Group
{
    /// <summary>
    /// viewmodel zum drag&amp;drop
    /// </summary>
    public class GTDraggableProjectViewModel : GTContextBasedObservableCollection<GTSimpleProjectDto>
    {
        #region ctor

        public GTDraggableProjectViewModel()
        {
            this.Fetch();
        }

        #endregion//ctor

        #region methods

        /// <summary>
        /// alle projekte holen und hinzufügen
        /// </summary>
        public void Fetch()
        {
            // Clearing first makes each Fetch replace the list rather than append to it.
            this.Clear();
            // The order is the order returned by the database call; nothing is sorted here.
            foreach (var simpleproject in SutDbContext.Db.GetAllProjectsRestricted())
            {
                this.Add(simpleproject);
            }
        }

        #endregion //methods
    }

}
