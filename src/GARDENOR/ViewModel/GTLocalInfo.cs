/*
 * Holds an installation path as a bindable view-model value, with PostSharp adding property-change
 * notification.
 */
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTLocalInfo : GTBindableBaseNoValidation
    {
        public string InstallationPath { get; set; }
    }
}
