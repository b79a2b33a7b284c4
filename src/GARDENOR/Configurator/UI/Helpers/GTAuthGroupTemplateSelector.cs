/*
 * Picks the auth-group template from the auth provider currently in use rather than from the bound
 * item.
 */
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Auth;
using GARDENOR.Context;
using GARDENOR.Shared.ViewModel.Controls;

namespace GARDENOR.Configurator.UI.Helpers
{
    public class GTAuthGroupTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CustomAuthTemplate { get; set; }
        public DataTemplate LdapTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item and container are ignored. A GTCustomAuthProvider handler gives
            // CustomAuthTemplate, and any other handler, including null, gives LdapTemplate. The
            // handler is read again on every call.
            if (GTContextProvider.LazyLoadContext.StarterContext.Value.AuthProviderHandler is GTCustomAuthProvider)
                return CustomAuthTemplate;
            else
                return LdapTemplate;
        }
    }
}
