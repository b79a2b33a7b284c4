/*
 * Shows protein library entries in a list whose item source is the view model itself. Id, usage
 * type, library type, model and unit name are passed on to the base class. The copy column is
 * removed for project usage.
 */
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.DApp.Inventor.UI.Admin.Generics;
using GARDENOR.DApp.Inventor.UI.ViewModel;

namespace GARDENOR.Configurator.UI
{
    /// <summary>
    /// Interaction logic for GTInventorProteinLibs.xaml
    /// </summary>
    public partial class GTInventorProteinLibs
    {
        public GTInventorProteinLibs(GTInvLibEntryViewModel<GTTblInvProteinLibDto, GTTblInvProteinLib> model,
            GTInvLibType libType, long id, GTUsageType usageType, string unitName) : base(id, usageType, libType,
            model, unitName)
        {
            InitializeComponent();
            Libs.ItemsSource = model;
            // Collapsed rather than hidden, so the column takes no space; every usage type other
            // than Project keeps it visible.
            if (usageType == GTUsageType.Project)
            {
                CopyColumn.Visibility = Visibility.Collapsed;
            }
        }
    }
}
