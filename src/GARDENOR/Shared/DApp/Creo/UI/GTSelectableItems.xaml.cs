/*
 * Shows project option rows in a grid, hiding read-only rows through the default view's filter and
 * showing the third column only while some row has licenses. Clicking a visible row flips its
 * enabled flag instead of keeping a selection.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARDENOR.Shared.DApp.ViewModel;
using DataGrid = System.Windows.Controls.DataGrid;

namespace GARDENOR.Shared.DApp.Creo.UI;

/// <summary>
/// Interaction logic for GTSelectableItems.xaml
/// </summary>
public partial class GTSelectableItems {
    public GTSelectableItems(ObservableCollection<GTProjectOptionsInfo> m) {
        InitializeComponent();
        MyGrid.ItemsSource = m;
        // Filter
        if (CollectionViewSource.GetDefaultView(MyGrid.ItemsSource) is CollectionView coll) coll.Filter += FilterModel;
        // Update
        m.CollectionChanged += OnCollectionChanged;
        // Index 2 is also the column OnCollectionChanged toggles, so both must change together.
        if (!m.Any(x => x.HasLicenses)) MyGrid.Columns[2].Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Commits any pending row edit when the grid unloads so edits in progress are not lost.
    /// </summary>
    private void DataGrid_Unloaded(object sender, RoutedEventArgs e) => ((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);

    private bool FilterModel(object obj) {
        if (obj is not GTProjectOptionsInfo item) return false;

        // Exclude row if item is read-only
        return !item.IsReadOnly;
    }

    private void GTSelectableItems_OnUnloaded(object sender, RoutedEventArgs e) {
    }

    private void MyGrid_OnSelected(object sender, RoutedEventArgs e) {
#pragma warning disable S1066
        // Clears cells first so no highlighted selection remains; the click acts only as a toggle.
        MyGrid.UnselectAllCells();
#pragma warning restore S1066
        if (e is not SelectionChangedEventArgs arg) return;
        if (arg.AddedItems.Count == 0) return;
        // Only the first added item counts; hidden rows are left unchanged.
        if (arg.AddedItems[0] is not GTProjectOptionsInfo model || !model.IsVisible) return;
        // 將Selection改成Control.IsEnabled(DataGrid的虛擬列不存在背後，所以只能SelectedChange，若將ItemsSource改為一般List則Control.IsEnabled可取代)
        model.EnabledConfig = !model.EnabledConfig;
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
        if (MyGrid.ItemsSource is ObservableCollection<GTProjectOptionsInfo> m)
            MyGrid.Columns[2].Visibility = m.Any(x => x.HasLicenses) ? Visibility.Visible : Visibility.Hidden;
    }
}
