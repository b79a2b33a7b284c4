/*
 * Code-behind for the free-style customization control: it binds to the given view model, swallows
 * double-clicks on the language selector, and sends a show-app-information message when the info
 * button is clicked.
 */
using UserControl = System.Windows.Controls.UserControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.FreeStyle.UI;

public partial class GTFreeStyleCustomizationUI : UserControl
{
    public GTFreeStyleCustomizationUI(GTFreeStyleInfoViewModel model)
    {
        InitializeComponent();
        DataContext = model;
    }

    private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Suppress double-click on the language selection
        e.Handled = true;
    }

    private void PrjInfo_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true, 0));
        // Marking the event handled stops the routed Click from bubbling to parent elements.
        e.Handled = true;
    }
}
