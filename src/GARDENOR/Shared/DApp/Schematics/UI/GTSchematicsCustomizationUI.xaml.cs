/*
 * The code-behind for the Schematics customization view, bound to a GTSchematicsModel. It stops
 * double clicks on selectable language items from going further. Its info button sends a message
 * asking for the app information to be shown.
 */
namespace GARDENOR.Shared.DApp.Schematics.UI
{
    using System.Windows;
    using System.Windows.Input;
    using global::Shared.Messages;
    using global::Shared.Messages.Impl;

    #nullable enable

    public partial class GTSchematicsCustomizationUI
    {
        #region Public constructors

        public GTSchematicsCustomizationUI(GTSchematicsModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
        #endregion Public constructors


        #region Private methods

        private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the event as handled stops it from bubbling up to parent elements.
            e.Handled = true;
        }

        private void PrjInfo_Click(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send(new GTShowAppInformation(true));
            // The click is marked handled once the message is sent, so parent elements don't react
            // to it.
            e.Handled = true;
        }

        #endregion Private methods

    }

    
}
