/*
 * Builds the flat list of units below one ancestor for a combobox at a given tree level and
 * reports user selections to a callback. FetchChilds sorts each level by name and skips locked
 * units and units outside the user's groups. It adds visible units and recurses through hidden
 * ones, carrying their names as a " - " joined parent path, and a unit matching
 * Globals.CurrentUnits at its level becomes the selection. Fetch then falls back to the first item
 * and flags duplicates. _isInit is set last in Fetch, so these loading selections never reach the
 * callback.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using GARDENOR.Context;
using MahApps.Metro.Controls.Dialogs;
using PostSharp.Patterns.Model;
using Shared;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Enums.SUT;
using Shared.ViewModel;

namespace GARDENOR.Starter.UI.Dialogs;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTComboboxUnitsViewModel : GTBindableBaseNoValidation
{
    private readonly long _ancestorId;
    private readonly Action<int, GTTreeViewUnitItemDto> _callback;
    private readonly int _level;
    private GTComboboxTreeItem _currentItem;
    private bool _isInit;

    public GTComboboxUnitsViewModel(long ancestorId, int level, Action<int, GTTreeViewUnitItemDto> callback)
    {
        _ancestorId = ancestorId;
        _level = level;
        _callback = callback;
        Items = new ObservableCollection<GTComboboxTreeItem>();
    }

    public GTComboboxTreeItem CurrentItem
    {
        get => _currentItem;
        set
        {
            // Fires only on a real change after Fetch has finished, passing this view model's
            // level and the chosen unit.
            if (SetProperty(ref _currentItem, value) && _isInit)
            {
                _callback(_level, value.Item);
            }
        }
    }

    /// <summary>
    /// Collection to hold all units as displayable items
    /// </summary>
    public ObservableCollection<GTComboboxTreeItem> Items { get; set; }

    public void Fetch()
    {
        FetchChilds(_ancestorId, "");

        // set current item if null
        CurrentItem ??= Items.Count == 0 ? null : Items[0];

        // check if item must be shown with parents
        CheckParentVisibility();
        _isInit = true;
    }

    private void CheckParentVisibility()
    {
        // Items whose unit id occurs more than once and that carry a parent path are flagged to
        // show that path.
        var idList = Items.Select(x => x.Item.Unit.IntId).ToList();

        foreach (var item in Items.Where(item => idList.Count(x => x == item.Item.Unit.IntId) > 1))
        {
            if (!item.Parent.IsEmpty())
            {
                item.IsParentVisible = true;
            }
        }
    }

    private void FetchChilds(long id, string parent)
    {
        var childs = SutDbContext.Db.GetChildUnits(id).OrderBy(x => x.Unit.TxtUnitName).ToList();

        if (!childs.Any())
        {
            return;
        }

        // iterate over all subunits
        foreach (var item in childs.Where(item =>
                     item.Unit.UserIsInGroup() && item.Unit.BlnLocked != GTYesNo.Yes))
        {
            if (item.IsVisible)
            {
                var curLevel = _level;

                if (!parent.IsEmpty())
                {
                    // The level grows by one per hidden ancestor: parent "A - B" splits into two
                    // parts, so the item sits at _level + 2.
                    var parents = parent.Split(" - ");
                    curLevel = _level + parents.Length;
                }

                item.Unit.Level = curLevel;

                var newItem = new GTComboboxTreeItem(parent, item);

                Items.Add(newItem);

                if (Globals.CurrentUnits?.Count >= curLevel + 1 && item.IntId == Globals.CurrentUnits[curLevel].IntId)
                {
                    CurrentItem = newItem;
                }
            }
            else
            {
                FetchChilds(item.IntId, parent.IsEmpty() ? item.Unit.TxtUnitName : $"{parent} - {item.Unit.TxtUnitName}");
            }
        }
    }
}
