/*
 * Shows sync server settings, switching between a main-server view and a satellite view. AllTypes
 * lists the two translated headers, and each selection change builds a fresh control for Datagrid.
 * A language change rebuilds the headers but keeps the chosen index.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Configurator.UI.Controls.SyncServers;
using GARDENOR.Context;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI
{
    /// <summary>
    ///     Interaction logic for GTSyncServers.xaml
    /// </summary>
    public partial class GTSyncServers : GTGenericBrowserPage
    {
        #region Actions

        public GTSyncServers()
        {
            InitializeComponent();

            GTContextProvider.LazyLoadContext.Globals.Value.TelemetryProxy.SendStoryLine("Satellites_Click", "");

            Init(HelpBrowser);

            // Order matters: index 0 is the main server entry and index 1 the satellites entry,
            // matching OnSelectedChanged.
            AllTypes.ItemsSource = new List<string> { GTLangUtil.GetTranslation("SyncServer_Main_Header_Details"), GTLangUtil.GetTranslation("SyncServer_Satellites_Header_Details") };

            GTMessenger.Register<GTLangChangeMessage>(this, LangChanged);
        }

        private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
        {
            BrowserGrid.Width = new GridLength(26);
        }

        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            BrowserGrid.Width = new GridLength(5, GridUnitType.Star);
            BrowserGrid.MaxWidth = 450;
        }

        private void LangChanged(object recipient, GTLangChangeMessage message)
        {
            // Replacing ItemsSource can drop the selection, so the index is saved and restored.
            var tmp = AllTypes.SelectedIndex;
            AllTypes.ItemsSource = new List<string> { GTLangUtil.GetTranslation("SyncServer_Main_Header_Details"), GTLangUtil.GetTranslation("SyncServer_Satellites_Header_Details") };
            AllTypes.SelectedIndex = tmp;
        }

        private void OnSelectedChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only indices above 0 show satellites; 0 and -1 (nothing selected) both show the main
            // server control, each time as a new instance.
            if (AllTypes.SelectedIndex > 0)
            {
                Datagrid.Content = new GTSatSyncServerControl();
            }
            else
            {
                Datagrid.Content = new GTMainSyncServerControl();
            }
        }

        #endregion Actions
    }
}
