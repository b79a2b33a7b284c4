/*
 * Code-behind for a settings view bound to a GTCreoViewModel. The model is reloaded for this
 * control's Id and Type once when the control is built and again on every GTDatabaseLoaded
 * message. Changing tabs requests the matching help page.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.ViewModel;
using GARDENOR.Configurator.UI.Helpers;
using GARDENOR.Shared.UI.Generics;
using NLog;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;


namespace GARDENOR.Configurator.UI
{
    /// <summary>
    /// Interaction logic for GTCreoApplicationControl.xaml
    /// </summary>
    public partial class GTCreoApplicationControl : GTUserControl
    {

        /// <summary>
        /// InitializeComponent runs first so NameBlock exists, and DataContext is set before the
        /// closing FetchData, which reads it.
        /// </summary>
        public GTCreoApplicationControl(long id, GTAccessGroupType type, string name, GTCreoViewModel model) : base(id, type) 
        {
            InitializeComponent();
            DataContext = model;
            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
            GTPsfGroupViewModel m = Ioc.Default.GetService<GTPsfGroupViewModel>();
            m?.Fetch(Id,Type);
            NameBlock.Header = name;
            FetchData(null, null);
        }

        /// <summary>
        /// Tabs 0 to 3 each map to one help page; any other index, such as -1 with no tab selected,
        /// sends nothing.
        /// </summary>
        private void Browse(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not TabControl c)
                return;
            switch (c.SelectedIndex)
            {
                case 0:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_creo_app.html"));
                    break;
                case 1:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_creo_start.html"));
                    break;
                case 2:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_creo_cleanup.html"));
                    break;
                case 3:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_creo_write.html"));
                    break;
            }
        }

        /// <summary>
        /// Commits the current row and leaves edit mode, keeping the entered values.
        /// </summary>
        private void CancelEdit(object sender, RoutedEventArgs e)
        {
            ((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// Its parameters match the messenger handler shape, so one method serves both the
        /// registration and the direct call; a DataContext that is not a GTCreoViewModel makes it
        /// do nothing.
        /// </summary>
        private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GTCreoViewModel)?.FetchData(Id,Type);
        }

        /// <summary>
        /// Clearing the cells on each change leaves the grid with no visible selection.
        /// </summary>
        private void LicGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as DataGrid)?.UnselectAllCells();
        }
    }
}
