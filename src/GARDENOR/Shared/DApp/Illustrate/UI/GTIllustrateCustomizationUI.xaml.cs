/*
 * Code-behind for the Illustrate customization panel, bound to the shared view model.
 */
using UserControl = System.Windows.Controls.UserControl;
using System.Windows;
using System.Windows.Controls;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.Illustrate.UI
{
    public partial class GTIllustrateCustomizationUI : UserControl
    {
        public GTIllustrateCustomizationUI(GTIllustrateViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        private void LangSelectable_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the event handled stops the double-click from reaching parent handlers.
            e.Handled = true;
        }

        private void PrjInfo_Click(object sender, RoutedEventArgs e)
        {
            // Requests the app information display through the messenger, passing the arguments
            // true and 0.
            GTMessenger.Send(new GTShowAppInformation(true, 0));
            e.Handled = true;
        }
    }
}
