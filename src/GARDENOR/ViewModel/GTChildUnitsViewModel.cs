/*
 * Builds the flat list of child units shown under one parent at a given tree level, and selects
 * which of them is current. Fetch clears the list, collects children recursively and reads the
 * remembered unit id for this level from the last-used list. If no remembered unit can be found,
 * it falls back to the first entry, saves that choice and opens the unit switch dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Shared.DB.DTO;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;

using GARDENOR.Shared.Config.Model;
using GARDENOR.Starter.UI.Dialogs;

namespace GARDENOR.ViewModel
{
    public class GTChildUnitsViewModel : GARDENOR.Shared.ViewModel.GTContextBasedObservableCollection<GTTreeViewUnitItemDto>
    {
        private readonly long _parentId;
        public GTTreeViewUnitItemDto CurrentUnit { get; set; }

        /// <summary>
        /// Zero-based index into the last-used unit list, and the level stamped on each visible
        /// unit added at the top.
        /// </summary>
        public int Level { get; }

        public GTChildUnitsViewModel(long parentId, int level)
        {
            _parentId = parentId;
            Level = level;

            Fetch();
        }

        public void Fetch()
        {
            Clear();
            
            var level = Level;
            // Yields -1 when no remembered unit exists for this level.
            var oldUnit = GetOldUnitId(level);
            var invisibleUnits = new List<GTTreeViewUnitItemDto>();

            FetchChildUnits(_parentId, Level, invisibleUnits);

            // If the remembered unit is hidden, the search moves to the remembered id one level
            // deeper, e.g. with remembered ids [5, 9] at level 0 and unit 5 hidden, oldUnit
            // becomes 9.
            while (invisibleUnits.Any(x => x.IntId == oldUnit))
            {
                level++;
                oldUnit = GetOldUnitId(level);
            }

            if (Count > 0)
            {
                try
                {
                    // First throws when no entry matches, which sends control to the fallback
                    // below.
                    CurrentUnit = this.First(x => x.IntId == oldUnit);
                }
                catch
                {
                    // The fallback takes the first unit by name, records it as current, persists
                    // the last-used list and asks the user to pick a unit.
                    CurrentUnit = this[0];
                    Globals.CurrentUnits.AddOrReplace(CurrentUnit);
                    UserDbContext.Db.SaveLastUsedUnit(Globals.CurrentUnits);
                    GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top,
                        true, new GTMultiUnitSwitchDialog(true)));
                }
            }
            else
            {
                CurrentUnit = null;
            }
        }

        private void FetchChildUnits(long parentId, int level, List<GTTreeViewUnitItemDto> invisibleUnits)
        {
            foreach (var unit in SutDbContext.Db.GetChildUnits(parentId)
                .Where(x => x.Unit.UserIsInGroup() && x.Unit.BlnLocked != global::Shared.Enums.SUT.GTYesNo.Yes)
                .OrderBy(x => x.Unit.TxtUnitName))
            {
                // Hidden units are not listed; their permitted children are pulled into this same
                // list one level deeper.
                if (!unit.IsVisible)
                {
                    invisibleUnits.Add(unit);
                    FetchChildUnits(unit.IntId, level + 1, invisibleUnits);
                    continue;
                }

                unit.Unit.Level = level;
                Add(unit);
                
            }
        }

        private long GetOldUnitId(int level)
        {
            try
            {
                // Indexing past the end of the list throws, and the catch turns that into -1.
                return UserDbContext.Db.LastUsedUnit()
                    .Select(x => x.UnitId).ToList()[level];
            }
            catch
            {
                return -1;
            }
        }
    }
}
