/*
 * Reads projects, units, users and typed cache lists out of the in-memory Cache for a partial
 * database-read class, without touching a database here. Project listings merge six cached project
 * tables, split by whether each project uses groups. Unit tree methods walk
 * MultiUnitAggregationDto entries by AncestorId and resolve each one to a TblUnitDto row by
 * UnitId. Many methods catch exceptions and return an empty list or null instead of throwing.
 * GetCache waits up to 3000 ms on the Semaphore before reading Cache properties through
 * reflection.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;

using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
#endregion

namespace GARDENOR.Shared.DB {
    public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery {

        /// <summary>
        /// Gathers projects that do not use groups. TblProjectDto is filtered on BlnUseGroups being
        /// false, while the other five tables keep rows whose flag is anything other than Yes. Each
        /// table has its own try, so one failing table loses only its own projects, and the result
        /// keeps the table order.
        /// </summary>
        public override IEnumerable<GTSimpleProjectDto> GetAllProjectsNotRestricted() {
            List<GTSimpleProjectDto> projects = new List<GTSimpleProjectDto>();

            try {
                projects.AddRange(Cache.TblProjectDto.Where(x => x.BlnUseGroups == false).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblFreeStyleProjectDto.Where(x => x.UseProjectGroup != GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblCedProjectDto.Where(x => x.UseGroups != GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblSolidWorksProjectDto.Where(x => x.UseGroups != GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblInventorProjectDto.Where(x => x.UseGroups != GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblAutoCadProjectDto.Where(x => x.UseGroups != GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                //Ignored
            }

            return projects;
        }

        /// <summary>
        /// Uses the inverse of each filter in GetAllProjectsNotRestricted, so every project that
        /// both methods can read lands in exactly one of the two lists.
        /// </summary>
        public override IEnumerable<GTSimpleProjectDto> GetAllProjectsRestricted() {
            List<GTSimpleProjectDto> projects = new List<GTSimpleProjectDto>();

            try {
                projects.AddRange(Cache.TblProjectDto.Where(x => x.BlnUseGroups).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblFreeStyleProjectDto.Where(x => x.UseProjectGroup == GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored 
            }

            try {
                projects.AddRange(Cache.TblCedProjectDto.Where(x => x.UseGroups == GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblSolidWorksProjectDto.Where(x => x.UseGroups == GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                // Ignored
            }

            try {
                projects.AddRange(Cache.TblInventorProjectDto.Where(x => x.UseGroups == GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                //Ignored
            }

            try {
                projects.AddRange(Cache.TblAutoCadProjectDto.Where(x => x.UseGroups == GTYesNo.Yes).Select(prj => prj.ToSimpleProject()).ToList());
            } catch (Exception) {
                //Ignored
            }

            return projects;
        }

        /// <summary>
        /// Root entries are the aggregation rows with AncestorId -1. First throws when no unit has
        /// the entry's UnitId; that exception is logged at debug level and only that root is
        /// skipped.
        /// </summary>
        public override List<GTTreeViewUnitItemDto> GetAllRootUnits() {
            try {
                List<GTMultiUnitEntity> dtos = Cache.MultiUnitAggregationDto.Where(x => x.AncestorId == -1).ToList();
                List<GTTreeViewUnitItemDto> mt99 = new List<GTTreeViewUnitItemDto>();

                foreach (var child in dtos) {
                    try {
                        mt99.Add(new GTTreeViewUnitItemDto { IntId = child.IntId, AncestorId = child.AncestorId, IsVisible = child.IsVisible, Unit = Cache.TblUnitDto.First(x => x.IntId == child.UnitId) });
                    } catch (Exception ex) {
                        Logger.Debug(ex);
                    }
                }

                return mt99;
            } catch {
                // Reached when reading the aggregation cache itself fails.
                return new List<GTTreeViewUnitItemDto>(0);
            }
        }

        /// <summary>
        /// Returns the cached sequence unfiltered, unlike GetAllUnitTypes, which drops rows with
        /// IntId 0 or below.
        /// </summary>
        public override IEnumerable<GTUnitDto> GetAllUnits() {
            return Cache.TblUnitDto;
        }

        public override IEnumerable<string> GetAllUnitTypes() {
            try {
                // The query is deferred, so this try only covers building it; errors raised while
                // enumerating reach the caller. Distinct keeps first occurrences in sorted order,
                // so the types Last, Group, Last come out as Group, Last.
                return Cache.TblUnitDto.Where(x => x.IntId > 0).Select(x => x.UnitTyp).Where(x => !x.IsEmpty()).OrderBy(x => x).Distinct();
            } catch {
                return new List<string>(0);
            }
        }

        public override IEnumerable<GTSimpleGroupEntryDto> GetAllUsersAsList() {
            List<GTSimpleGroupEntryDto> projects = new List<GTSimpleGroupEntryDto>();

            foreach (GTUserEntity t in Cache.TblUserDto) {
                // A user without a group gets -1 as its group id. A user whose conversion throws
                // is logged and left out, and the remaining users are still added.
                long id = t.IntUserGroupId ?? -1;
                try { projects.Add(t.ToSimpleGroupEntry(string.Empty, id)); } catch (Exception ex) { Logger.Debug(ex); }
            }

            return projects;
        }

        public override IEnumerable<GTSimpleGroupEntryDto> GetAllUsersNotInUnitAsList() {
            List<GTSimpleGroupEntryDto> projects = new List<GTSimpleGroupEntryDto>();

            try {
                // The GenerateEverybody entry always comes first, followed by every cached user
                // with no filtering. Any failure discards the whole list, including that first
                // entry.
                projects.Add(GenerateEverybody().ToSimpleGroupEntry("test"));
                projects.AddRange(Cache.TblUserDto.Select(g => g.ToSimpleGroupEntry("test")).ToList());
                return projects.ToList();
            } catch {
                return new List<GTSimpleGroupEntryDto>(0);
            }
        }

        public override List<long> GetAuthGroupIdsForCurrentUser() {
            // Matches association rows whose UserId equals the current user's Id. When there is no
            // current user, the null-conditional makes the comparison value null.
            return Cache.TblCustomUserGroupAssocDto.Where(x => x.UserId == UserContext.CurrentUser?.Id).Select(x => x.IntId).ToList();
        }

        public override IEnumerable<T> GetCache<T>() {
            // Starts as true and is cleared only on timeout, so the finally block releases the
            // semaphore only when Wait succeeded.
            bool semaphoreAcquired = true;
            bool acquiredInTime = Semaphore.Wait(3000);

            try {
                if (!acquiredInTime) {
                    semaphoreAcquired = false;
                    // The timeout is routed into the catch below, which logs it and returns an
                    // empty list. A caller therefore cannot tell a timeout apart from an empty
                    // cache.
                    throw new InvalidOperationException();
                }

                var x = Cache.GetType().GetProperties();
                var cachedObjects = new List<T>();

                foreach (var pi in x) {
                    // This matches any property declared as List<T> or a type that List<T> can be
                    // assigned to, such as IEnumerable<T>. A value that is not a List<T> fails the
                    // cast and is printed to the console. The loop never breaks, so the last
                    // matching property in GetProperties order wins.
                    if (pi.PropertyType.IsAssignableFrom(typeof(List<T>))) {
                        try {
                            cachedObjects = (List<T>)pi.GetValue(Cache);
                        }
                        catch (Exception e) {
                            Console.WriteLine(e);
                        }
                    }
                }

                return cachedObjects;
            } catch (Exception ex) {
                Logger.Error(ex);

                return new List<T>();
            } finally {
                if (semaphoreAcquired)
                    Semaphore.Release();
            }
        }

        /// <summary>
        /// A unit with no aggregation entries may always be last. Otherwise the unit qualifies only
        /// if every child of its entries has UnitTyp "Last". Having entries but no children also
        /// yields true, because All is true on an empty sequence.
        /// </summary>
        public override bool GetCanBeAlwaysLastUnit(long unitId) {
            var treeItems = Cache.MultiUnitAggregationDto.Where(x => x.UnitId == unitId).ToList();

            if (!treeItems.Any())
                return true;

            // Children are the entries whose AncestorId equals the IntId of any entry for this
            // unit. This query is evaluated lazily inside All, which stops at the first child that
            // is not Last.
            var childUnits = Cache.MultiUnitAggregationDto.Where(x => treeItems.Any(y => x.AncestorId == y.IntId)).Select(x => GetUnitById(x.UnitId));

            return childUnits.All(x => x.UnitTyp == "Last");
        }

        /// <summary>
        /// Lists the project-tree items under node id that have the given ancestor type.
        /// SetTreeItemName fills in the name, and its return value decides whether the item is
        /// kept.
        /// </summary>
        public override IEnumerable<GTTreeViewPrjItemDto> GetChildItems(long id, GTAccessGroupType type) {
            try {
                List<GTTreeViewPrjItemDto> prjItems = new List<GTTreeViewPrjItemDto>();

                foreach (GTTblPrjUnitAggregation t in Cache.PrjUnitAggregationDto.Where(x => x.AncestorId == id && x.AncestorType == type)) {
                    // Locked is true only when the stored flag is Yes.
                    var dto = new GTTreeViewPrjItemDto { IntId = t.Id, AncestorId = t.AncestorId, Locked = t.Locked == GTYesNo.Yes, ItemId = t.ItemId, ProjectType = t.PrjType, ItemType = t.ItemType };

                    if (SetTreeItemName(t, dto))
                        prjItems.Add(dto);

                }

                return prjItems;
            } catch {
                return new List<GTTreeViewPrjItemDto>(0);
            }
        }

        public override IEnumerable<string> GetChildTypes(long id) {
            try {
                // Unlike GetAllUnitTypes, this includes units with IntId 0 or below and does not
                // drop empty types.
                return Cache.TblUnitDto.Select(x => x.UnitTyp).OrderBy(x => x).Distinct();
            } catch {
                return new List<string>(0);
            }
        }

        /// <summary>
        /// ancestorId is matched against the entry's own IntId, not its parent.
        /// </summary>
        public override GTTreeViewUnitItemDto GetChildUnit(long ancestorId, long level) {
            try {
                var dto = Cache.MultiUnitAggregationDto.First(x => x.IntId == ancestorId);
                // If the unit is missing or the user is not in its group, First throws and the
                // method returns null.
                var unitDto = Cache.TblUnitDto.First(x => x.IntId == dto.UnitId && x.UserIsInGroup());
                // The Level is written onto the unit object taken from the cache before it is
                // wrapped.
                unitDto.Level = (int)level;

                return new GTTreeViewUnitItemDto { Unit = unitDto, IntId = dto.IntId, AncestorId = dto.AncestorId, IsVisible = dto.IsVisible };
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Resolves children the same way GetAllRootUnits resolves roots, but for any parent id. It
        /// also copies the unit's lock flag, and silently skips children whose unit is missing.
        /// </summary>
        public override IEnumerable<GTTreeViewUnitItemDto> GetChildUnits(long id) {
            try {
                List<GTTreeViewUnitItemDto> mt99 = new List<GTTreeViewUnitItemDto>();

                foreach (GTMultiUnitEntity child in Cache.MultiUnitAggregationDto.Where(x => x.AncestorId == id)) {
                    try {
                        GTUnitDto unit = Cache.TblUnitDto.First(x => x.IntId == child.UnitId);

                        mt99.Add(new GTTreeViewUnitItemDto { IntId = child.IntId, AncestorId = child.AncestorId, IsVisible = child.IsVisible, Locked = unit.BlnLocked == GTYesNo.Yes, Unit = unit });
                    } catch { }
                }

                return mt99;
            } catch {
                return new List<GTTreeViewUnitItemDto>(0);
            }
        }
    }

}
