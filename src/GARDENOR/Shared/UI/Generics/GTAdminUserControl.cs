/*
 * A base for admin views that builds five parallel lists of dock views (application, cleanup,
 * start, write and install). Each list holds one view for a tree item and one for each of its
 * ancestors, ordered from the root-most ancestor down to the item. The subclass's AddContentToTabs
 * then consumes the lists.
 */
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Shared.ViewModel;
using GARDENOR.Shared.ViewModel.Group;
using Shared;
using Shared.DB.Enums;

namespace GARDENOR.Shared.UI.Generics;

public abstract class GTAdminUserControl : GTUserControl
{
    public List<GTUserControl>? ApplicationDockViews { get; set; }
    public List<GTUserControl>? InstallDockViews { get; set; }
    public List<GTUserControl>? CleanupDockViews { get; set; }
    public List<GTUserControl>? StartDockViews { get; set; }
    public List<GTUserControl>? WriteDockViews { get; set; }

    protected GTAdminUserControl(long id, GTAccessGroupType groupType) : base(id, groupType)
    {
    }

    /// <summary>
    /// Each view type is created through Activator with the arguments (long, GTAccessGroupType,
    /// string, M), so it needs a matching constructor or creation throws. M needs a parameterless
    /// constructor.
    /// </summary>
    protected void AddContentToTabs<A, C, S, W, In, M>(string name, GTTreeViewUnitItem item)
        where A : GTUserControl where C : GTUserControl where S : GTUserControl where W : GTUserControl
        where In : GTUserControl where M : GTGenericProjectAdminViewModel
    {
        // The config groups are loaded once here and then looked up for every ancestor.
        var configGroups = new GTConfigGroupsViewModel();
        ApplicationDockViews = new List<GTUserControl>();
        CleanupDockViews = new List<GTUserControl>();
        StartDockViews = new List<GTUserControl>();
        WriteDockViews = new List<GTUserControl>();
        InstallDockViews = new List<GTUserControl>();
        // The item's own entry uses this control's Id and Type with the given name, and all five
        // views share this one view model.
        var viewModel = (M) Activator.CreateInstance(typeof(M))!;
        ApplicationDockViews.Add((A) Activator.CreateInstance(typeof(A), Id, Type, name, viewModel)!);
        CleanupDockViews.Add((C) Activator.CreateInstance(typeof(C), Id, Type, name, viewModel)!);
        StartDockViews.Add((S) Activator.CreateInstance(typeof(S), Id, Type, name, viewModel)!);
        WriteDockViews.Add((W) Activator.CreateInstance(typeof(W), Id, Type, name, viewModel)!);
        InstallDockViews.Add((In) Activator.CreateInstance(typeof(In), Id, Type, name, viewModel)!);
        // The loop walks up the parents until the root. Each level gets a fresh view model that is
        // shared by that level's five views.
        var currentItem = item.Parent;
        while (currentItem != null)
        {
            viewModel = (M) Activator.CreateInstance(typeof(M))!;
            // A UnitId of -1 maps to the first config group. Otherwise First needs a group with
            // the same Id and access group type and throws if there is none.
            var group = currentItem.UnitId == -1
                ? configGroups[0]
                : configGroups.First(x => x.Id == currentItem.UnitId && x.AccessGroupType == currentItem.UnitType);
            // Ancestor views take their id and access type from the matched config group, not from
            // this control.
            ApplicationDockViews.Add((A) Activator.CreateInstance(typeof(A), group.SystemEnvId,
                GetAccessGroupType(group.ConfigType),
                currentItem.Name, viewModel)!);
            CleanupDockViews.Add((C) Activator.CreateInstance(typeof(C), group.SystemEnvId,
                GetAccessGroupType(group.ConfigType),
                currentItem.Name, viewModel)!);
            StartDockViews.Add((S) Activator.CreateInstance(typeof(S), group.SystemEnvId,
                GetAccessGroupType(group.ConfigType),
                currentItem.Name, viewModel)!);
            WriteDockViews.Add((W) Activator.CreateInstance(typeof(W), group.SystemEnvId,
                GetAccessGroupType(group.ConfigType),
                currentItem.Name, viewModel)!);
            InstallDockViews.Add((In) Activator.CreateInstance(typeof(In), group.SystemEnvId,
                GetAccessGroupType(group.ConfigType),
                currentItem.Name, viewModel)!);
            currentItem = currentItem.Parent;
        }

        // The lists were built from the item upward. For an item C under B under A, [C,B,A]
        // becomes [A,B,C].
        ApplicationDockViews.Reverse();
        CleanupDockViews.Reverse();
        StartDockViews.Reverse();
        WriteDockViews.Reverse();
        InstallDockViews.Reverse();
        // The abstract hook runs only after all five lists are filled and reversed.
        AddContentToTabs();
    }

    /// <summary>
    /// The config type is translated to an access group type, with Global and any unlisted value
    /// both giving Standard.
    /// </summary>
    protected GTAccessGroupType GetAccessGroupType(GTConfigType configType)
    {
        return configType switch
        {
            GTConfigType.Computer => GTAccessGroupType.Computergroup,
            GTConfigType.Unit => GTAccessGroupType.Unit,
            GTConfigType.User => GTAccessGroupType.Usergroup,
            GTConfigType.Global => GTAccessGroupType.Standard,
            _ => GTAccessGroupType.Standard
        };
    }

    protected abstract void AddContentToTabs();
}
