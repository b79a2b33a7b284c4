/*
 * Lists every node in a freshly reloaded unit tree whose name equals a config group's name, each
 * with its " / "-joined path. Each GTReloadUnitUsageMessage rebuilds the list from the name stored
 * at construction, until Unload unregisters the instance.
 */
using System.Collections.Generic;
using GARDENOR.Messages;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.Messaging;
using Shared.ViewModel;
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.Configurator.ViewModel
{
  public class GTUnitUsageViewModel : System.Collections.ObjectModel.ObservableCollection<GTUnitUsageEntry>
  {
    private readonly string _name;
    public GTUnitUsageViewModel(IGTConfigGroup configGroup) 
    {
      _name = configGroup.Name;

      Reload(configGroup.Name);

      // We need to keep reloading unit usage it is reload it any unit tree change occurs
      GTMessenger.Register<GTReloadUnitUsageMessage>(this, DoReload);
    }

    public void Reload(string name)
    {
      Clear();

      var treeViewModel = new GTUnitTreeViewModel();
      treeViewModel.Reload();

      foreach (var item in treeViewModel)
      {
        TreeToPaths(item, name);
      }
    }

    public void Unload()
    {
      GTMessenger.UnregisterAll(this);
    }

    private void DoReload(object recipient, GTReloadUnitUsageMessage message)
    {
      Reload(_name);
    }

    private void SearchForGroupName(GTTreeViewUnitItem item, string needle, IList<string> path)
    {
      if (string.Equals(item.Name, needle))
      {
        var fullPath = new List<string>(path) { item.Name };
        
        Add(new GTUnitUsageEntry(ToPath(fullPath), item));
      }

      foreach (var childItem in item.Children)
      {
        SearchForGroupName(childItem, needle, new List<string>(path) { item.Name });
      }
    }

    private static string ToPath(IEnumerable<string> paths)
    {
      return string.Join(" / ", paths);
    }

    private void TreeToPaths(GTTreeViewUnitItem item, string needle)
    {
      // A root match gets a one-element path, and descendants are searched with the root name as
      // the path's first entry. For example, A > B > A yields "A" and "A / B / A". Names are
      // compared case-sensitively.
      if (string.Equals(item.Name, needle))
      {
        Add(new GTUnitUsageEntry(ToPath(new List<string>{item.Name}), item));
      }

      foreach (var childItem in item.Children)
      {
        SearchForGroupName(childItem, needle, new List<string>{item.Name});
      }
    }
  }
}
