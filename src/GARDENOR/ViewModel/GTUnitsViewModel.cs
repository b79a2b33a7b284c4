/*
 * Builds the list of units the current user can pick and chooses which one is current. Fetch
 * flattens the unit tree into this collection, skipping units the user is not in a group for and
 * locked units, then matches the last-used unit id from the user database against the result. When
 * nothing matches, the first unit becomes current, is stored in Globals.CurrentUnits and saved,
 * and a unit-switch flyout is requested.
 */
using GARDENOR.Shared.ViewModel;
using Shared.DB.DTO;
using System.Windows;
using GARDENOR.Shared.Config.Model;
using Shared.Messages.Impl;
using Shared.Messages;
using GARDENOR.Starter.UI.Dialogs;

namespace GARDENOR.ViewModel
{
    public class GTUnitsViewModel : GTContextBasedObservableCollection<GTTreeViewUnitItemDto>
    {
        public GTTreeViewUnitItemDto CurrentUnit { get; set; }

        public GTUnitsViewModel()
        {
            Fetch();
        }

        internal void Fetch()
        {
            Clear();

            int cnt = 0;
            var oldUnit = UserDbContext.Db.LastUsedUnit().Select(x => x.UnitId).FirstOrDefault();
            var tmpList = SutDbContext.Db.GetAllRootUnits();
            var invisibleItems = new List<GTTreeViewUnitItemDto>();
            FetchUnits(tmpList, 0, invisibleItems);

            // If the remembered unit is hidden, the next entry of the last-used list is tried;
            // running past its end makes the index throw and sets -1.
            while (invisibleItems.Any(x => x.IntId == oldUnit))
            {
                cnt++;
                try
                {
                    oldUnit = UserDbContext.Db.LastUsedUnit().Select(x => x.UnitId).ToList()[cnt];
                }
                catch
                {
                    oldUnit = -1;
                }
            }

            if (this.Count > 0)
            {
                try
                {
                    // First throws when no listed unit has this id, which sends control to the
                    // fallback below.
                    CurrentUnit = this.First(x => x.IntId == oldUnit);
                }
                catch
                {
                    CurrentUnit = this[0];
                    Globals.CurrentUnits.AddOrReplace(CurrentUnit);
                    UserDbContext.Db.SaveLastUsedUnit(Globals.CurrentUnits);

                    GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GTMultiUnitSwitchDialog(true)));
                }
            }
            else if (CurrentUnit == null)
            {
                CurrentUnit = new GTTreeViewUnitItemDto();
            }

            // A lone unit is saved only while Globals.CurrentUnits is still empty.
            if (this.Count == 1 && Globals.CurrentUnits.Count == 0)
            {
                Globals.CurrentUnits.AddOrReplace(CurrentUnit);
                UserDbContext.Db.SaveLastUsedUnit(Globals.CurrentUnits);
            }
        }

        private void FetchUnits(IEnumerable<GTTreeViewUnitItemDto> units, int level, List<GTTreeViewUnitItemDto> invisibleUnits)
        {
            foreach (var item in units.Where(x => x.Unit.UserIsInGroup() && x.Unit.BlnLocked != global::Shared.Enums.SUT.GTYesNo.Yes).OrderBy(x => x.Unit.TxtUnitName))
            {
                // Hidden units are not listed; their children are searched one level deeper
                // instead, while visible units are added without descending.
                if (!item.IsVisible)
                {
                    invisibleUnits.Add(item);
                    FetchUnits(SutDbContext.Db.GetChildUnits(item.IntId), level + 1, invisibleUnits);
                }
                else
                {
                    item.Unit.Level = level;
                    Add(item);
                }
            }
        }
    }
}
