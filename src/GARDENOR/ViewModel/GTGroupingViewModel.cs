/*
 * Keeps the list of project groupings shown in the app and, per grouping id, the project
 * associations loaded from the database. Reset rebuilds both from the database inside a
 * GTDispatcherHelper UI delegate and reselects the previously selected group. The other methods
 * change the in-memory associations, toggle group visibility and announce changes through
 * GTMessenger. Until Reset has filled _projectInGrouping, the add, remove and check methods find
 * no bag for a grouping and do nothing or return false.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using GongSolutions.Wpf.DragDrop;
using GARDENOR.Shared.DApp.Generic;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.DB;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.ViewModel;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTGroupingViewModel : GTBindableBaseNoValidation, IDropTarget
{
    /// <summary>
    /// Key of the favorites bag in _projectInGrouping; Drop and the favorite methods read that bag
    /// directly by this id.
    /// </summary>
    private const long FavoriteGroupingId = 0L;

    /// <summary>
    /// Grouping IntId to its associations. Reset fills one bag per loaded grouping, and
    /// RemoveFavoriteAssoc swaps the favorites bag for a filtered copy.
    /// </summary>
    private readonly ConcurrentDictionary<long, ConcurrentBag<GTCustomProjectGroupAssocEntity>> _projectInGrouping;

    /// <summary>
    /// Association snapshot from the last Reset; associations added later in memory do not appear
    /// here, so SetVisibilityForGroups does not see them.
    /// </summary>
    private List<GTCustomProjectGroupAssocEntity> _projectGroupingAssoc;
    private GTProjectGroupingDto _selectedGroup;


    public GTGroupingViewModel()
    {
        ProjectGrouping = new ObservableCollection<GTProjectGroupingDto>();
        _projectInGrouping = new ConcurrentDictionary<long, ConcurrentBag<GTCustomProjectGroupAssocEntity>>();
    }

    public ObservableCollection<GTProjectGroupingDto> ProjectGrouping { get; set; }
    public GTProjectGroupingDto SelectedGroup
    {
        get { return _selectedGroup; }
        set
        {
            // The change is raised even for null; only a non-null group clears the favorite badge
            // and sends the selection message with its IntId.
            SetProperty(ref _selectedGroup, value);
            if (value is null)
            {
                return;
            }

            // The favorites badge set by AddFavoriteAssoc is cleared once the user opens the
            // favorites grouping.
            if (value.GroupType == GTProjectGrouping.Favorite)
            {
                value.BadgeValue = string.Empty;
            }
            GTMessenger.Send(new GTGroupingSelectionChanged(value.IntId));
        }
    }

    public void DragEnter(IDropInfo dropInfo)
    {
    }
    public void DragOver(IDropInfo dropInfo)
    {
        // Every drag is shown as an insert-move without checking the data; Drop ignores anything
        // that is not an IGTGenericProject.
        dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
        dropInfo.Effects = DragDropEffects.Move;
    }
    public void DragLeave(IDropInfo dropInfo)
    {
    }

    public void Drop(IDropInfo dropInfo)
    {
        var source = dropInfo.Data;
        if (source is IGTGenericProject sourceItem)
        {
            try
            {
                // Get the list of projects in the selected grouping sorted by their position
                var modifiedGrouping = _projectInGrouping[FavoriteGroupingId].OrderBy(x => x.Pos).ToList(); ;

                // Adjust the insertIndex based on the current position of the item
                int insertIndex = dropInfo.InsertIndex;
                // First throws if the dragged project is not a favorite; the empty catch below
                // then swallows it and nothing is saved or refreshed.
                var currentIndex = modifiedGrouping.IndexOf(modifiedGrouping.First(x => x.PrjId == sourceItem.Id && x.PrjType == sourceItem.ProjectType));
                // The drop index counts the dragged item in its old slot, so moving it down lands
                // one slot earlier: with A,B,C,D, dragging B (index 1) to InsertIndex 3 gives
                // insertIndex 2.
                if (currentIndex < dropInfo.InsertIndex)
                {
                    insertIndex--;
                }

                // Here is the magic
                // We check if we were in the else case - if yes then we can reuse the old index
                // When we were in the if we set the item to a higher index we thus have to update pos +1
                int oldIndexReset = 0;
                // Gives positions 0 to Count-1 with no gaps. Tracing B to insertIndex 2 yields A0,
                // C1, B2, D3; dragging D (index 3) to insertIndex 1 yields A0, D1, B2, C3.
                for (int i = 0; i < modifiedGrouping.Count; i++)
                {
                    if (modifiedGrouping[i].PrjId == sourceItem.Id && modifiedGrouping[i].PrjType == sourceItem.ProjectType)
                    {
                        modifiedGrouping[i].Pos = insertIndex;
                    }
                    else
                    {
                        // One element in the middle was moved - fix the order
                        if (i == insertIndex && i < currentIndex)
                        {
                            oldIndexReset++;
                        }
                        modifiedGrouping[i].Pos = oldIndexReset;

                        // the current element becomes the new insert index of the dragged element
                        if (i == insertIndex && i >= currentIndex)
                        {
                            oldIndexReset++;
                        }

                        // Update pos +1 now
                        oldIndexReset++;
                    }
                }

                // Save the positions in the database
                UserContext.UserCustomization.SaveFavPos(modifiedGrouping);

                // Refresh the view
                GTMessenger.Send(new GTRefreshViewMessage());
            }
            catch
            {
            }
        }
    }

    public void AddFavoriteAssoc(long prjId, GTProjectType prjType)
    {
        if (!_projectInGrouping.ContainsKey(FavoriteGroupingId))
        {
            return;
        }

        // Pos int.MaxValue sorts the new favorite after all existing ones when Drop orders by Pos.
        _projectInGrouping[FavoriteGroupingId].Add(new GTCustomProjectGroupAssocEntity
        {
            CpgId = FavoriteGroupingId,
            PrjId = prjId,
            PrjType = prjType,
            Pos = int.MaxValue,
        });
        try
        {
           // If there is no favorite grouping or no group is selected, the exception is swallowed
           // after the association was already added, and no change message is sent.
           var favGrouping = ProjectGrouping.First(x=> x.GroupType == GTProjectGrouping.Favorite);
            // Show grouping always - if last project is deleted from favorites - the grouping is hidden again
            favGrouping.ShowInApp = true;

            // Only show favorite sign when not currently looking at favorites grouping
            if (SelectedGroup.GroupType != GTProjectGrouping.Favorite)
            {
                favGrouping.BadgeValue = "1";
            }

            GTMessenger.Send<GTProjectGroupingChanged>();
        }
        catch {}
    }

    public void AddProjectToStandardGroup(long pId, GTProjectGrouping grouping, GTProjectType pType)
    {
        try {
            var group = ProjectGrouping.FirstOrDefault(x=> x.GroupType == grouping);
            if (group is not null)
            {
                // Locked groups stay hidden even when they receive a project.
                group.ShowInApp = !group.Locked;
                if (_projectInGrouping.TryGetValue(group.IntId, out var addHere))
                {
                    // This duplicate check looks at PrjId and PrjType together, so a project of
                    // another type with the same id is still added.
                    if (addHere.All(x => x.PrjId != pId || x.PrjType != pType))
                    {
                        addHere.Add(new GTCustomProjectGroupAssocEntity
                        {
                            CpgId = group.IntId,
                            PrjId = pId,
                            PrjType = pType
                        });
                    }
                }
            }
        }
        catch { }
    }

    public bool CheckProjectBelongsToGroup(long groupingId, long pId, GTProjectType pType)
    {
        // Only check direct assoc - no check for group heads!

        // Check on base 
        if (pId >= 900000L && groupingId > 0L)
        {
            pId = UserContext.UserCustomization.GetBasePrjId(pId);
        }

        if (_projectInGrouping.ContainsKey(groupingId))
        {
            return _projectInGrouping[groupingId].Any(x => x.PrjId == pId && x.PrjType == pType);
        }
        return false;
    }

    public void RemoveFavoriteAssoc(long prjId, GTProjectType prjType)
    {
        if(_projectInGrouping.ContainsKey(FavoriteGroupingId))
        {
            // ConcurrentBag cannot remove a chosen item, so the bag is replaced by a copy without
            // entries matching this project id and type.
            _projectInGrouping[FavoriteGroupingId] =
                new ConcurrentBag<GTCustomProjectGroupAssocEntity>(_projectInGrouping[FavoriteGroupingId].Where(x => x.CpgId != FavoriteGroupingId || x.PrjId != prjId || x.PrjType != prjType));

            if(SelectedGroup.GroupType == GTProjectGrouping.Favorite)
            {
                GTMessenger.Send(new GTRefreshViewMessage());
            }

            // Favorites is empty - hide it!
            if (!_projectInGrouping[FavoriteGroupingId].Any())
            {
                // First throws if no favorite grouping exists; the empty catch then leaves
                // visibility unchanged and sends nothing.
                try
                {
                    ProjectGrouping.First(x => x.GroupType == GTProjectGrouping.Favorite).ShowInApp = false;

                    GTMessenger.Send<GTProjectGroupingChanged>();
                }
                catch { }
            }
        }
    }

    public void Reset()
    {
        // Clearing, reloading and reselecting run in one delegate, so the bound collection is
        // rebuilt in a single pass.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            var oldGroup = SelectedGroup;
            ProjectGrouping.Clear();
            _projectInGrouping.Clear();
            _projectGroupingAssoc = SutDbContext.Db.GetAllProjectGroupingAssoc();
            // Locked groupings are skipped and so get no bag; the rest are ordered by Pos, then
            // GroupType, then Name.
            foreach (var g in SutDbContext.Db.GetProjectGrouping().Where(g => !g.Locked).OrderBy(x => x.Pos).ThenBy(x => x.GroupType).ThenBy(x => x.Name).ToList())
            {
                // The dictionary was just cleared, so this only skips a grouping whose IntId
                // repeats, keeping the first bag.
                if (!_projectInGrouping.ContainsKey(g.IntId))
                {
                    GetProjectsForGroup(g);
                }
                ProjectGrouping.Add(g);
            }
            try
            {
                // The old DTO is no longer in the list, so it is matched by IntId; with no match
                // or an empty list the catch picks the first group or null. Either assignment
                // resends the selection message.
                SelectedGroup = oldGroup is null ? ProjectGrouping[0] : ProjectGrouping.First(x => x.IntId == oldGroup.IntId);
            }
            catch
            {
                SelectedGroup = ProjectGrouping.Count > 0 ? ProjectGrouping[0] : null;
            }
        });
    }


    public void SetVisibilityForGroups(long prjId, GTProjectType prjProjectType, GTProjectGrouping grouping)
    {
        // Every grouping the project is associated with in the Reset snapshot is made visible,
        // whatever the grouping argument says.
        foreach (var groupsInProject in _projectGroupingAssoc.Where(x => x.PrjId == prjId && x.PrjType == prjProjectType).SelectMany(assoc => ProjectGrouping.Where(x => x.IntId == assoc.CpgId)))
        {
            groupsInProject.ShowInApp = true;
        }

        GTMessenger.Send<GTProjectGroupingChanged>();
    }



    private void GetProjectsForGroup(GTProjectGroupingDto g)
    {
        // Filters the Reset snapshot to this grouping's associations.
        _projectInGrouping[g.IntId] = new ConcurrentBag<GTCustomProjectGroupAssocEntity>(_projectGroupingAssoc.Where(x => x.CpgId == g.IntId));
    }
}
