/*
 * Wraps a single MainServers string in a view model that derives from GTBindableBaseNoValidation
 * and carries the PostSharp change-notification aspect.
 */
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.Shared.ViewModel.StatusBar
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTLicenseInfoViewModel : GTBindableBaseNoValidation
    {
        private string _MainServers;
        public string MainServers
        {
            get { return _MainServers; }
            set { _MainServers = value; }
        }
    }
}
