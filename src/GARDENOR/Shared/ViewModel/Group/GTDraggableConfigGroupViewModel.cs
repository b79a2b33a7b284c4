/*
 * Lists the SUT database's config groups of type Unit, sorted by name, as a collection for drag
 * and drop. The constructor loads them immediately, and Fetch can be called again to reload them.
 */
using System.Linq;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel.Group
{
    /// <summary>
    /// viewmodel zum drag&amp;drop
    /// </summary>
    public class GTDraggableConfigGroupViewModel : GTContextBasedObservableCollection<GTConfigGroup>
    {
        #region ctor

        public GTDraggableConfigGroupViewModel()
        {
            this.Fetch();
        }

        #endregion//ctor

        #region methods

        /// <summary>
        /// alle configgruppen holen und hinzufügen
        /// </summary>
        public void Fetch()
        {
            // Clearing first makes each Fetch replace the list rather than append to it.
            this.Clear();
            foreach (var configGroup in SutDbContext.Db.GetConfigGroups().Where(x => x.ConfigType == GTConfigType.Unit).OrderBy(x=>x.Name))
            {
                this.Add(configGroup);
            }
        }

        #endregion //methods
    }
}
