/*
 * Keeps the configuration groups in an observable collection, rebuilt by Fetch with a built-in
 * "Standard" entry followed by every group the database returns.
 */
using System.Windows;
using GARDENOR.Shared.ViewModel.Group;
using Shared.DB.Enums;
using Shared.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Linq;


namespace GARDENOR.Shared.ViewModel.Group

{
    public class GTConfigGroupsViewModel : GTContextBasedObservableCollection<GTConfigGroup> //Klasa za kolekcije
    {
        public GTConfigGroupsViewModel() { Fetch(); }

        public void Fetch()
        {
            // Clearing first lets repeated Fetch calls rebuild the list instead of appending
            // duplicates.
            Clear();
            // The Standard global group with id -1 is added before the database rows, so it always
            // comes first.
            Add(new GTConfigGroup(-1, "Standard", string.Empty, string.Empty, 1, GTConfigType.Global, false, null, true));

            //list table from DB in to configuration
            foreach (GTConfigGroup config in SutDbContext.Db.GetConfigGroups())
                Add(config);
        }
    }
}
