/*
 * Builds the library editors for one unit. Appearance and physical material use protein-library
 * editors, while workspace, workgroup, library and frequently used folder use project-path
 * editors, and content-center libraries get their own editor, each with a fresh view model. The
 * unit is also appended to the global active-group list, and the expander handlers resize sections
 * when they collapse and expand.
 */
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System.Dto;
using GARDENOR.DApp.Inventor.UI.ViewModel;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.DB.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.Configurator.UI;

public partial class GTInventorLibControl : GTUserControl
{
    private GTGlobals Globals => _globalsLazy.Value;
    private readonly Lazy<GTGlobals> _globalsLazy = GARDENOR.Context.GTContextProvider.LazyLoadContext.Globals;

    public GTInventorLibControl(long id, GTAccessGroupType type, string name) : base(id, type)
    {
        InitializeComponent();
        // Only Project maps to the project usage type; every other access-group type is treated as
        // a system environment.
        var usageType = type == GTAccessGroupType.Project ? GTUsageType.Project : GTUsageType.SysEnv;
        AppearanceLibs.Content = new GTInventorProteinLibs(new GTInvLibEntryViewModel<GTTblInvProteinLibDto, GTTblInvProteinLib>(), GTInvLibType.Appearance, id, usageType, name);
        MaterialLibs.Content = new GTInventorProteinLibs(new GTInvLibEntryViewModel<GTTblInvProteinLibDto, GTTblInvProteinLib>(), GTInvLibType.Physical, id, usageType, name);
        Workspace.Content = new GTInventorProjectPathLibs(new GTInvLibEntryViewModel<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>(), GTInvLibType.Workspace, id, usageType, name);
        SearchPaths.Content = new GTInventorProjectPathLibs(new GTInvLibEntryViewModel<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>(), GTInvLibType.Workgroup, id, usageType, name);
        ProjectPathLibs.Content = new GTInventorProjectPathLibs(new GTInvLibEntryViewModel<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>(), GTInvLibType.Library, id, usageType, name);
        FrequentSubfolders.Content = new GTInventorProjectPathLibs(new GTInvLibEntryViewModel<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>(), GTInvLibType.FrequentlyUsedFolder, id, usageType, name);
        ContentCenterLibs.Content = new GTInventorContentCenterLibs(new GTInvLibEntryViewModel<GTTblInvContentCenterLibDto, GTTblInvContentCenterLib>(), id, usageType, name);
        // The appended group is not removed here; GTInventorControl clears the list before
        // building its library controls.
        Globals.ActiveGroups.Add(new GTActiveGroupItem(name, id, type));
        NameBlock.Header = name;
    }

    private void Inventor_Lib_Section_OnCollapsed(object sender, RoutedEventArgs e)
    {
        if (sender is not Expander expander) return;
        // A collapsed section is fixed at a height of 30.
        expander.Height = 30;
    }

    private void Inventor_Lib_Section_OnExpanded(object sender, RoutedEventArgs e)
    {
        if (sender is not Expander expander) return;
        // Expanded sections get a height of 150, except the one named
        // Inventor_Lib_Section3_Values, which gets 105.
        expander.Height = expander.Name == "Inventor_Lib_Section3_Values" ? 105 : 150;
    }
}
