/*
 * Code-behind for the drafting customization view, bound to the drafting view model.
 */
using System.Windows.Input;
using GARDENOR.Shared.DApp.CedDrafting.UI;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

/// <summary>
/// Interaction logic for GTDraftingCustomizationUi.xaml
/// </summary>
public partial class GTDraftingCustomizationUi
{
    public GTDraftingCustomizationUi(GTDraftingViewModel model)
    {
        InitializeComponent();

        DataContext = model;
    }

    private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Marking the double-click handled keeps it from bubbling up to parent elements.
        e.Handled = true;
    }

    private void PrjInfo_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // The info button asks, by message, for the app information to be shown.
        GTMessenger.Send(new GTShowAppInformation(true, 0));
        e.Handled = true;
    }
}
