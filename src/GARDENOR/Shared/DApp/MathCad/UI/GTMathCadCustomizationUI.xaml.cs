/*
 * Customization panel bound to a MathCad model. Double-clicks on a selectable language element are
 * marked handled. The project-info button asks, by message, for the app information to be shown.
 */
using UserControl = System.Windows.Controls.UserControl;
using GARDENOR.Shared.DApp.KeyVR;
using Shared.Messages.Impl;
using Shared.Messages;
using Shared.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARDENOR.Shared.DApp.MathCad.UI
{
    /// <summary>
    /// Interaction logic for GTMathCadCustomizationUI.xaml
    /// </summary>
    public partial class GTMathCadCustomizationUI : UserControl
    {
        public GTMathCadCustomizationUI(GTMathCadModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the double-click from bubbling up to parent
            // handlers.
            e.Handled = true;
        }

        private void PrjInfo_Click(object sender, RoutedEventArgs e)
        {
            // The request goes through the messenger, so whatever listens for GTShowAppInformation
            // shows the panel, not this control.
            GTMessenger.Send(new GTShowAppInformation(true));
            e.Handled = true;
        }
    }
}
