/*
 * Chooses the icon template for a sat server entry from the configuration file name of its sync
 * server.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Shared.ViewModel.Controls;

namespace GARDENOR.Configurator.UI.Helpers
{
    public class GTSatIconTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ActiveTemplate { get; set; }
        public DataTemplate PassiveTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Anything that is not a GTSatServer, including null, gets ActiveTemplate.
            if (item is not GTSatServer server)
                return ActiveTemplate; 
            
            // A null ConfigFileName makes the ?. result null, which ?? turns into false, so that
            // server stays active. A name such as gt_service_share_a.cfg gets PassiveTemplate. The
            // prefix match is case-sensitive.
            if (server.SyncServerDto.ConfigFileName?.StartsWith("gt_service_share_") ?? false)
                return PassiveTemplate;

            return ActiveTemplate;
        }
    }
}
