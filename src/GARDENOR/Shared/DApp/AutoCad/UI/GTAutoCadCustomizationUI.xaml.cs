/*
 * Code-behind for the AutoCAD customization view, bound to the given model. A double-click on a
 * language item is only marked handled, so enclosing elements' ordinary handlers skip it. The info
 * click sends a GTShowAppInformation message.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.AutoCad.UI;

/// <summary>
///     Interaction logic for GTAutoCadCustomizationUI.xaml
/// </summary>
public partial class GTAutoCadCustomizationUI : UserControl
{
    public GTAutoCadCustomizationUI(GTAutoCadModel model)
    {
        InitializeComponent();
        DataContext = model;
    }

    private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
    }

    private void PrjInfo_Click(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send(new GTShowAppInformation(true));
        e.Handled = true;
    }
}
