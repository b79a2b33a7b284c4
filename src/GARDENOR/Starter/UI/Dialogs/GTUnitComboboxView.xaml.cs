/*
 * Creates one level's unit combobox: it binds and fetches the given model, indents it by
 * marginLeft, and collapses itself when none of the fetched items is visible.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace GARDENOR.Starter.UI.Dialogs;

public partial class GTUnitComboboxView : UserControl
{
    public GTUnitComboboxView(GTComboboxUnitsViewModel model, int marginLeft)
    {
        this.InitializeComponent();

        this.DataContext = model;

        this.Margin = new Thickness(marginLeft, 0, 0, 20);

        model.Fetch();
        this.Visibility = model.Items.Count(x => x.Item.IsVisible) == 0 ? Visibility.Collapsed : Visibility.Visible;
    }
}
