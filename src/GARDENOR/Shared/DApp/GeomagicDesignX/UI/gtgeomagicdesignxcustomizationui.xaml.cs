/*
 * Customization panel for Geomagic Design X bound to the given view model, whose handlers mark
 * events handled so they stop bubbling.
 */
using UserControl = System.Windows.Controls.UserControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GARDENOR.Shared.DApp.GeomagicDesignX.UI;

using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.GeomagicDesignX.UI
{
    /// <summary>
    /// Interaction logic for GTGeomagicDesignXCustomizationUI.xaml
    /// </summary>
    public partial class GTGeomagicDesignXCustomizationUI : UserControl
    {
        public GTGeomagicDesignXCustomizationUI(GTGeomagicDesignXViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }

        private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)  
        {
            // Marks the double-click handled so parent elements do not also react to it.
            e.Handled = true;
        }

        private void PrjInfo_Click(object sender, RoutedEventArgs e)
        {
            // Sends a message through the messenger asking for the app information view, then
            // marks the click handled.
            GTMessenger.Send(new GTShowAppInformation(true, 0));
            e.Handled = true;
        }
    }
}
