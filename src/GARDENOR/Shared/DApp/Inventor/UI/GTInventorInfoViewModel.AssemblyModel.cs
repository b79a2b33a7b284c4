/*
 * Loads the Inventor project's configuration view models into this view model. Visible selectable
 * keys are copied into a fresh collection and then narrowed into a filtered collection by file
 * name and enabled tags. Unless only selectables are wanted, it then fetches data and UI view
 * models from the project's app for each config type.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CreoApp.DApp.Creo;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.Extensions;
using PostSharp.Patterns.Model;
using System;
using System.Linq;
using System.Windows;

namespace GARDENOR.Shared.DApp.Inventor.UI;

public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
{
    public void LoadIPTAssemblyModel(bool onlySelectables)
    {
        // Cleared before the project check, so the filtered list ends up empty when the project is
        // no longer alive.
        SelectableConfigProViewModelAllFiltered.Clear();

        if (!ProjectRef.TryGetTarget(out GTInventorProject p)) return;

        // A new collection replaces the previous one on every call, so earlier entries are not
        // carried over.
        SelectableConfigProViewModelAll = new(p.App.GetViewModel(GTConfigProType.SelectableAll));

        var tmpAllListList = p.Model.SelectableChooseKeys.Where(x => x.IsVisible);


        foreach (var item in tmpAllListList)
        {
            SelectableConfigProViewModelAll.Add(item);
        }


        // An item passes when any ';'-separated name has exactly one dot, ends with ".addin", or
        // contains an enabled tag ignoring case; for example "a.b.c" passes only through a tag,
        // and "x.y.addin" through its ending. Null items are skipped.
        foreach (var item in SelectableConfigProViewModelAll.Where(x => x?.FileName.Split(';') is { } y 
        && Array.Exists(y, y => y.Split('.').Length == 2 
        || y.EndsWith(@".addin") 
        || p.TagList.Where(t => t.Enabled)
        .Any(s => y.ToLower().Contains(s.Tag.ToLower())))))
        {
            SelectableConfigProViewModelAllFiltered.Add(item);

        }


        // Callers that only need the selectable lists stop here, leaving the other view models as
        // they were.
        if (onlySelectables) return;

        GlobalXmlViewModel = p.App.GetViewModel(GTConfigProType.Global);
        PdmXmlViewModel = p.App.GetViewModel(GTConfigProType.Searchmode);
        PrjPdmXmlViewModel = p.App.GetViewModel(GTConfigProType.ProjectSearchmode);
        ProjectXmlViewModel = p.App.GetViewModel(GTConfigProType.Project);
        PrivateXmlViewModel = p.App.GetViewModel(GTConfigProType.User);

        UnitXmlViewModel = p.App.GetUnitViewModel(GTConfigProType.Unit);
        UnitPdmXmlViewModel = p.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);

        UserFolderXmlViewModel = p.App.GetViewModel(GTConfigProType.UserFolder);
        UserPdmXmlViewModel = p.App.GetViewModel(GTConfigProType.UserSearchmode);

        GlobalUiXmlViewModel = p.App.GetUiViewModel(GTConfigProType.Global);
        PdmUiXmlViewModel = p.App.GetUiViewModel(GTConfigProType.Searchmode);
        PrjPdmUiXmlViewModel = p.App.GetUiViewModel(GTConfigProType.ProjectSearchmode);
        ProjectUiXmlViewModel = p.App.GetUiViewModel(GTConfigProType.Project);
        PrivateUiXmlViewModel = p.App.GetUiViewModel(GTConfigProType.User);

        UnitUiXmlViewModel = p.App.GetUnitUiViewModel(GTConfigProType.Unit);
        UnitPdmUiXmlViewModel = p.App.GetUnitUiViewModel(GTConfigProType.UnitSearchmode);

        UserFolderUiXmlViewModel = p.App.GetUiViewModel(GTConfigProType.UserFolder);
        UserPdmUiXmlViewModel = p.App.GetUiViewModel(GTConfigProType.UserSearchmode);
    }
}
