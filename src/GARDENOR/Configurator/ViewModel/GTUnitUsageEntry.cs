/*
 * Pairs a unit path with a tree item and keeps that item's visibility in step with reload
 * messages, which are received through the messenger registration made in the constructor.
 */
using GARDENOR.Messages;
using PostSharp.Patterns.Model;
using Shared.Messages.Impl;
using Shared.ViewModel;

namespace GARDENOR.Configurator.ViewModel;

#pragma warning disable

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTUnitUsageEntry : GTBindableBaseNoValidation
{
    public GTUnitUsageEntry(string unitPath, GTTreeViewUnitItem treeItem)
    {
        UnitPath = unitPath;
        TreeItem = treeItem;
        GTMessenger.Register<GTReloadTreeItemMessage>(this, ReloadTreeItem);
    }

    #region Properties
    public GTTreeViewUnitItem? TreeItem { get; set; }

    public string UnitPath { get; set; }
    #endregion

    private void ReloadTreeItem(object recipient, GTReloadTreeItemMessage? message)
    {
        // Items are matched by Id, not by reference, and only IsVisible is copied from the
        // message's item.
        if (message?.TreeItem != null && message.TreeItem.Id == TreeItem.Id)
        {
            TreeItem.IsVisible = message.TreeItem.IsVisible;
        }
    }
}
