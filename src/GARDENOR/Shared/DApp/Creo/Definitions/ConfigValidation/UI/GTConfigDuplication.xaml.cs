/*
 * Lists configuration options, leaving out any keyed "mapkey", grouped so that entries sharing a
 * key sit together, and narrows the list as the user types. The constructor binds the view model
 * and adds grouping to its default collection view, and Filter later replaces that same view's
 * predicate.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using GARDENOR.Shared.DApp.Creo.App;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.UI;

/// <summary>
///     Interaktionslogik für GTConfigDuplication.xaml
/// </summary>
public partial class GTConfigDuplication : Page
{
    public GTConfigDuplication()
    {
        InitializeComponent();
        var duplicationViewModel =
            new GTDuplicationViewModel(AnalyzeMainWindow.Model.GetConfigData().Where(x => x.Key != "mapkey")
                .ToList());
        DataContext = duplicationViewModel;
        Duplications.ItemsSource = duplicationViewModel;
        var cvs = (CollectionView)CollectionViewSource.GetDefaultView(Duplications.ItemsSource);
        var groupDescription = new PropertyGroupDescription("Key");
        // Grouping on "Key" gives one header per distinct key.
        cvs?.GroupDescriptions?.Add(groupDescription);
    }

    private void Filter(object sender, TextChangedEventArgs e)
    {
        var cvs = CollectionViewSource.GetDefaultView(Duplications.ItemsSource);

        // Fewer than three characters clears the filter, so typing "ab" shows everything again.
        if (FilterBox.Text.Length < 3)
        {
            cvs.Filter = null;
            return;
        }

        var filter = FilterBox.Text;

        cvs.Filter = o =>
        {
            if (o is not GTPtcConfigOption objToLook)
                return false;

            // The match ignores case and hides any item that is not a config option.
            return objToLook.Key.ToUpper().Contains(filter.ToUpper());
        };
    }
}
