/*
 * Hosts the SolidWorks configuration page with four docked tabs: application, cleanup, start and
 * write. It creates one GTSolidWorksViewModel and gives the base AddContentToTabs the child
 * control types, that model, the name and the tree item. The parameterless override puts the views
 * held in the four dock lists into the matching docks. A change of tab sends a help-page message,
 * and a database load refreshes the model.
 */
using GARDENOR.ViewModel;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.Configurator.ViewModel;
using Shared.Messages.Impl;
using Shared.DB.Enums;
using System;
using System.Windows.Controls;
using Shared.Messages;
using CommunityToolkit.Mvvm.Messaging;

namespace GARDENOR.Configurator.UI
{
    public partial class GTSolidWorksControl : GTAdminUserControl
    {
        public GTSolidWorksControl(long id, GTAccessGroupType type, string name, GTTreeViewUnitItem item) : base(id, type)
        {
            InitializeComponent();
            DataContext = new GTSolidWorksViewModel();

            // The type arguments tell the base class which control goes in each tab and which view
            // model they share.
            AddContentToTabs<GTSolidWorksApplicationControl, GTSolidWorksCleanupControl, GTSolidWorksStartControl, GTSolidWorksWriteControl, GTSolidWorksWriteControl, GTSolidWorksViewModel>(name, item);

            GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

            FetchData();
        }

        protected override void AddContentToTabs()
        {
            // Each dock is cleared first, so a repeated call replaces the tab content instead of
            // appending. WPF would throw if it were asked to add a control that still has a parent
            // panel.
            ApplicationDock.Children.Clear();
            CleanupDock.Children.Clear();
            StartDock.Children.Clear();
            WriteDock.Children.Clear();

            // The foreach casts every element to GTUserControl, so a list holding any other type
            // throws InvalidCastException.
            foreach (GTUserControl generictab in ApplicationDockViews)
            {
                ApplicationDock.Children.Add(generictab);
            }

            foreach (GTUserControl generictab in CleanupDockViews)
            {
                CleanupDock.Children.Add(generictab);
            }

            foreach (GTUserControl generictab in StartDockViews)
            {
                StartDock.Children.Add(generictab);
            }

            foreach (GTUserControl generictab in WriteDockViews)
            {
                WriteDock.Children.Add(generictab);
            }
        }

        /// <summary>
        /// Selection handler that maps the tab index to a help page and sends it through
        /// GTMessenger. For example, index 3 sends config_swx_write.html.
        /// </summary>
        void Browse(object sender, SelectionChangedEventArgs e)
        {
            // Only a TabControl sender has a SelectedIndex to map; any other sender returns
            // without sending.
            if (!(sender is TabControl tabControl))
                return;

            switch (tabControl.SelectedIndex)
            {
                // Index -1, which means no selection, and any index above 3 land here and send
                // nothing.
                default:
                    break;
                case 0:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_swx_app.html"));
                    break;
                case 1:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_swx_start.html"));
                    break;
                case 2:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_swx_cleanup.html"));
                    break;
                case 3:
                    GTMessenger.Send(new GTHelpBrowseMessage("config_swx_write.html"));
                    break;
            }
        }

        /// <summary>
        /// Refreshes the model this page created, and it is called both directly and by the
        /// GTDatabaseLoaded registration.
        /// </summary>
        private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
        {
            (DataContext as GTSolidWorksViewModel)?.FetchData(Id, Type);
        }
    }
}
