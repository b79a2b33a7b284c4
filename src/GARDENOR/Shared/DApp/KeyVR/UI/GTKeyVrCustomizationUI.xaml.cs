/*
 * Backs the KeyVR customization view. It binds the given model and handles two clicks.
 */
using UserControl = System.Windows.Controls.UserControl;
using NLog;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.KeyVR.UI;

/// <summary>
///     Interaction logic for GTKeyVrCustomizationUI.xaml
/// </summary>
public partial class GTKeyVrCustomizationUI : UserControl
{
    public GTKeyVrCustomizationUI(GTKeyVrModel model)
    {
        InitializeComponent();

        DataContext = model;
    }

    /// <summary>
    /// Marking the double-click handled stops it from reaching parent controls.
    /// </summary>
    private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
    }

    private void PrjInfo_Click(object sender, RoutedEventArgs e)
    {
        // Asks, through the messenger, for the app information view to open on its project header.
        GTMessenger.Send(new GTShowAppInformation(true, ModelAppHeaderIndex.Project));
        e.Handled = true;
    }
}
