/*
 * Shows the organisation chart page. The constructor sends a telemetry story line, initialises the
 * help browser and fills the OrgChart panel with a new GTOrgChartDetailsControl. It rebuilds that
 * control whenever a GTDatabaseLoaded message arrives, resizes the help column when the expander
 * opens or closes, and disposes the page on unload.
 */
using GARDENOR.Context;

using Shared.Messages;
using Shared.Messages.Impl;

using System.Windows;

namespace GARDENOR.Configurator.UI;

/// <summary>
///     Interaction logic for GTOrgChart.xaml
/// </summary>
public partial class GTOrgChart : GTGenericBrowserPage
{
    /// <summary>
    ///     Instantiates a new object of type <see cref="GTOrgChart" />.
    /// </summary>
    public GTOrgChart()
    {
        InitializeComponent();

        GTContextProvider
            .LazyLoadContext
            .Globals
            .Value
            .TelemetryProxy
            .SendStoryLine("Organization_Click", "");

        Init(HelpBrowser);
        LoadExistingItem();
        GTMessenger.Register<GTDatabaseLoaded>(this, ReloadGroups);
    }

    private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
    {
        // Collapsed, the help browser column is a fixed 26 pixels.
        BrowserGrid.Width = new GridLength(26);
    }

    private void Expander_OnExpanded(object sender, RoutedEventArgs e)
    {
        // Expanded, the column takes a 5-star share of the width, capped at 450 pixels.
        BrowserGrid.Width = new GridLength(5, GridUnitType.Star);
        BrowserGrid.MaxWidth = 450;
    }

    private void LoadExistingItem()
    {
        // Clearing first keeps the panel at a single details control after each reload.
        OrgChart.Children.Clear();
        _ = OrgChart.Children.Add(new GTOrgChartDetailsControl());
        OrgChart.Visibility = Visibility.Visible;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        Dispose(true);
    }

    private void ReloadGroups(object recipient, GTDatabaseLoaded obj)
    {
        // Rebuilds the details control so it reflects the newly loaded database.
        LoadExistingItem();
    }
}
