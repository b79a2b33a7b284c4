/*
 * Resolves which unit chain (a root unit and one selected child per level) the current user and
 * machine work with, and merges the system environments of those units. LoadCurrentUnits filters
 * root units by lock state and by user, computer or auth-group rights. It then picks the root and
 * its descendants from command-line ids or the last saved selection, stores them in the shared
 * Globals CurrentUnits, saves them and broadcasts reload messages. MergeSystemEnvs folds each
 * unit's system environment into a starting one and finally merges in the environment with id 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.Messages;
using GARDENOR.Shared.Config.Model;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.UI;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Database.Model.Templates.System;
using GARDENOR.Context;

namespace GARDENOR.Shared.Util
{
    public static class GTSystemEnvUtil
    {
        public static List<GTTreeViewUnitItemDto> LoadCurrentUnits()
        {
            // An empty filter result returns an empty list before any shared state, database
            // record or message is touched.
            var filteredValidUnits = FilterUnits(LazyLoadContext.SutDbContext.Value.Db.GetAllRootUnits());
            if(filteredValidUnits.Count == 0)
            {
                return [];
            }

            List<GTTblLastUnits> lastUnits;
            // Command-line ids are honoured only once per session: the flag is set before parsing,
            // so even an unparsable value is not tried again. Example: gardenor:units=12,,34
            // yields entries for 12 and 34, because empty parts are dropped.
            if(!LazyLoadContext.Globals.Value.LastUnitsRead && GTContextProvider.AppContext.CmdArgs.ContainsKey("gardenor:units"))
            {
                LazyLoadContext.Globals.Value.LastUnitsRead = true;

                lastUnits = [];
                var cmdUnits = GTContextProvider.AppContext.CmdArgs.GetCmdArg("gardenor:units").Split(',',StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    lastUnits.AddRange(cmdUnits.Select(cmdUnit => new GTTblLastUnits { UnitId = long.Parse(cmdUnit)}));
                }
                catch
                {
                    // long.Parse throws on a value such as 12a, which sends control here.
                    LogManager.GetCurrentClassLogger().Warn("-gardenor:units argument format not supported. Fall back to last used unit.");
                    lastUnits = LazyLoadContext.UserDatabaseContext.Value.Db.LastUsedUnit().ToList();
                }
            }
            else
            {
                lastUnits = LazyLoadContext.UserDatabaseContext.Value.Db.LastUsedUnit().ToList();
            }

            var currentUnits = new List<GTTreeViewUnitItemDto>();
            try
            {
                // Each First throws when nothing matches (no level-0 entry, or a root that is
                // filtered out, not a root or locked), which sends control to the catch block.
                var lastRootId = lastUnits.First(y => y.Level == 0);
                var root =
                    filteredValidUnits.First(
                        x =>
                            x.IntId == lastRootId.UnitId
                            && GTUnitDto.IsRootUnit(x)
                            && x.Unit.BlnLocked != GTYesNo.Yes
                    );
                root.Unit.Level = 0;
                currentUnits.Add(root);

                // Ids are read by position: lastIds[1] is the child at level 1, lastIds[2] the
                // grandchild, and so on.
                CheckChildUnits(root, currentUnits, lastUnits.Select(x => x.UnitId).ToList(), 1);

                // The globals are reset and settings or the unit dialog are triggered only when
                // the number of visible units differs from the current selection.
                if (currentUnits.Count(x => x.IsVisible) != LazyLoadContext.Globals.Value.CurrentUnits.Count(x => x.IsVisible))
                {
                    LazyLoadContext.Globals.Value.CurrentUnits.ClearUnits();

                    if (LazyLoadContext.Globals.Value.HasMultiUnits)
                    {
                        if (currentUnits.DistinctBy(x => x.Unit.Level).Count() != currentUnits.Count)
                        {
                            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GARDENOR.Starter.UI.Dialogs.GTMultiUnitSwitchDialog(true)));
                        }
                        else
                        {
                            GTMessenger.Send<GTLoadSettingsBeforeValidationMessage>();
                        }
                    }
                    else
                    {
                        GTMessenger.Send<GTLoadSettingsBeforeValidationMessage>();
                    }
                }
            }
            catch
            {
                // Also reached when the child walk throws. The cleared selection is saved, yet any
                // units collected before the failure are still added below.
                LazyLoadContext.Globals.Value.CurrentUnits.ClearUnits();

                LazyLoadContext.UserDatabaseContext.Value.Db.SaveLastUsedUnit(LazyLoadContext.Globals.Value.CurrentUnits);

                if (LazyLoadContext.Globals.Value.HasMultiUnits)
                {
                    GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, new GARDENOR.Starter.UI.Dialogs.GTMultiUnitSwitchDialog(true)));
                }
                else
                {
                    GTMessenger.Send<GTLoadSettingsBeforeValidationMessage>();
                }
            }

            foreach (var u in currentUnits)
            {
                // AddOrReplace merges each unit into the shared collection, which is then saved as
                // the last used units and announced with a reload message.
                LazyLoadContext.Globals.Value.CurrentUnits.AddOrReplace(u);
            }
            LazyLoadContext.UserDatabaseContext.Value.Db.SaveLastUsedUnit(LazyLoadContext.Globals.Value.CurrentUnits);
            GTMessenger.Send(new GTReloadUnitsMessage());
            // The result is deepest first: root, child, grandchild becomes grandchild, child,
            // root.
            currentUnits.Reverse();
            return currentUnits;
        }

        /// <summary>
        /// Merges the system envs of all selected units.
        /// </summary>
        /// <param name="units">units to merge</param>
        /// <param name="mergedSysEnv">The standard system env where no system env is assigned to a unit.</param>
        public static I MergeSystemEnvs<I>(I mergedSysEnv, IEnumerable<GTTreeViewUnitItemDto> units)
            where I : class, IGTHasIdentifier
        {
            try
            {
                // The cache-clear message goes out before any environment is read.
                GTMessenger.Send<GTClearCacheMessage>();

                mergedSysEnv = MergeUnitSystemEnvs(mergedSysEnv, units);
                
                var defaultSystemEnv = LazyLoadContext.SutDbContext.Value.Db.GetSystemEnv<I>(1);

                //one last merge to ensure all system env have set its values to not NULL
                mergedSysEnv.MergeSystemEnvs(defaultSystemEnv);
            }
            catch (Exception exception)
            {
                // On any exception the error is written to the console and mergedSysEnv is
                // returned as it stands at that point.
                Console.WriteLine(exception);
            }
           
            return mergedSysEnv;
        }

        private static bool CheckAuthGroups(GTUnitDto u) => LazyLoadContext.StarterContext.Value.AuthProviderHandler.AuthGroupHasUnitRights(u.IntId);

        private static void CheckChildUnits(GTTreeViewUnitItemDto unit, ICollection<GTTreeViewUnitItemDto> units, IReadOnlyList<long> lastIds, int level)
        {
            // Only unlocked children whose group includes the user are candidates; when there are
            // none, the walk ends.
            var children = unit.Unit.GetChildren(unit.IntId).Where(x => x.Unit.UserIsInGroup() && x.Unit.BlnLocked != GTYesNo.Yes).ToList();
            if (children.Count == 0)
            {
                return;
            }

            // Throws if lastIds has no entry at this level or no candidate has that id; the caller
            // handles the exception.
            var child = children.First(x => x.IntId == lastIds[level]);
            child.Unit.Level = level;
            units.Add(child);
            CheckChildUnits(child, units, lastIds, level + 1);
        }

        private static bool CheckComputerOfUnits(GTUnitDto u)
        {
            try
            {
                var computers = LazyLoadContext.SutDbContext.Value.Db.GetComputerForUnit(u.IntId);
                // Matches when a stored computer name equals the machine name ignoring case or,
                // used as a whole-string regex, matches it, e.g. PC-LAB.* matches PC-LAB07. When
                // nothing matches, First throws and the method returns false.
                computers.First(x => string.Equals(x.TxtComputerName, Environment.MachineName, StringComparison.OrdinalIgnoreCase) || new Regex("^" + x.TxtComputerName + "$").Matches(Environment.MachineName).Count > 0);
                return true;
            }
            catch
            {
                return false;
            }
        }
        private static bool CheckUsersOfUnits(GTUnitDto u)
        {
            try
            {
                var users = LazyLoadContext.SutDbContext.Value.Db.GetUsersForUnit(u.IntId);
                // Same test for the user name, where an entry with IntUserId -1 matches every
                // user.
                users.First(x => string.Equals(x.TxtUserName, GTAppUtil.GetUserName(), StringComparison.OrdinalIgnoreCase) || x.IntUserId == -1 ||
                                     new Regex("^" + x.TxtUserName + "$").Matches(GTAppUtil.GetUserName()).Count > 0);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static List<GTTreeViewUnitItemDto> FilterUnits(IEnumerable<GTTreeViewUnitItemDto> units)
        {
            try
            {
                // Auth groups are consulted only when neither the user check nor the computer
                // check passes; any exception while filtering yields an empty list.
                return units.Where(u => u.Unit.BlnLocked != GTYesNo.Yes && (CheckUsersOfUnits(u.Unit) || CheckComputerOfUnits(u.Unit) || CheckAuthGroups(u.Unit))).ToList();
            }
            catch 
            {
                return [];
            }
        }

        private static I MergeUnitSystemEnvs<I>(I mergedSysEnv, IEnumerable<GTTreeViewUnitItemDto> units)
            where I : class, IGTHasIdentifier
        {
            // In admin state the unit environments are skipped, and only the later merge with id 1
            // applies.
            if (GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                return mergedSysEnv;
            }

            foreach (var lastUsedUnit in units)
            {
                // A missing Unit or id becomes 0, a null lookup result is skipped, and units are
                // merged in the order given.
                if (LazyLoadContext.SutDbContext.Value.Db.GetSystemEnv<I>(lastUsedUnit.Unit?.IntSysEnvId ?? 0) is {} systemEnv)
                {
                    mergedSysEnv = mergedSysEnv.MergeSystemEnvs(systemEnv);
                }
            }

            return mergedSysEnv;
        }
    }
}
