/*
 * Hosts the KeyShot customization controls, bound to a GTKeyShotModel, and handles two UI events.
 */
using Shared.Messages.Impl;
using NLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using GARDENOR.Shared.DApp.Creo.UI;
using Shared.Messages;

namespace GARDENOR.Shared.DApp.KeyShot.UI
{
    /// <summary>
    /// Interaction logic for GTKeyShotCustomizationUI.xaml
    /// </summary>
    public partial class GTKeyShotCustomizationUI : UserControl
    {
        public GTKeyShotCustomizationUI(GTKeyShotModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        /// <summary>
        /// Marks the double-click as handled so it stops bubbling to parent elements; nothing else
        /// happens.
        /// </summary>
        private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void PrjInfo_Click(object sender, RoutedEventArgs e)
        {
            // Sends GTShowAppInformation with true and 0 through the messenger, and its receiver
            // decides how the information is shown.
            GTMessenger.Send(new GTShowAppInformation(true, 0));
            e.Handled = true;
        }
    }
}
