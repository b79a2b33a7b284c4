/*
 * Forwards expander collapse and expand events through the messenger as section messages that
 * carry the expander's Tag as text.
 */
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Dict
{
    public partial class GTExpanderStyles : ResourceDictionary
    {
        protected void OnCollapsed(object sender, RoutedEventArgs e)
        {
            // Expanders without a Tag send nothing, so only tagged sections are reported.
            if (sender is not Expander ex || ex.Tag == null)
                return;

            GTMessenger.Send(new GTSectionClosed(ex.Tag.ToString()));
        }

        protected void OnExpanded(object sender, RoutedEventArgs e)
        {
            if (sender is not Expander ex || ex.Tag == null)
                return;

            GTMessenger.Send(new GTSectionExpanded(ex.Tag.ToString()));
        }
    }
}
