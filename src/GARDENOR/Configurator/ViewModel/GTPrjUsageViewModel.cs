/*
 * Lists every place a project with a given name and type occurs in a freshly reloaded project
 * tree, each as a " / "-joined path from the root.
 */
using System.Collections.Generic;
using Shared.DB.Enums;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.Configurator.ViewModel
{
  public class GTPrjUsageViewModel : System.Collections.ObjectModel.ObservableCollection<GTPrjAccessDetailsViewModel>
  {
    public GTPrjUsageViewModel(GTSimpleProjectDto prj)
    {
      Reload(prj.Name, prj.ProjectType);
    }

    public void Reload(string name, GTProjectType type)
    {
      Clear();

      var treeViewModel = new GTPrjTreeViewModel();
      treeViewModel.Reload();

      foreach (var item in treeViewModel)
      {
        TreeToPaths(item, name, type, new List<string>());
      }
    }

    private static string ToPath(IEnumerable<string> paths)
    {
      return string.Join(" / ", paths);
    }

    /// <summary>
    /// The search is depth-first, and each call gets its own copy of the path, so siblings never
    /// share entries. A match is still searched below. For example, Root &gt; RoleA &gt; Prj yields
    /// "Root / RoleA / Prj". Names are compared case-sensitively.
    /// </summary>
    private void TreeToPaths(GTTreeViewUnitItem item, string needle, GTProjectType type, IList<string> path)
    {
      if (string.Equals(item.Name, needle) && item.ProjectType == type && item.UnitType == GTAccessGroupType.Project)
      {
        var fullPath = new List<string>(path) { item.Name };

        Add(new GTPrjAccessDetailsViewModel(ToPath(fullPath), item));
      }

      foreach (var childItem in item.Children)
      {
        TreeToPaths(childItem, needle, type, new List<string>(path) { item.Name });
      }
    }
  }
}
