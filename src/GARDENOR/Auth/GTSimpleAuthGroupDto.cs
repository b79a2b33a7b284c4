/*
 * Holds a group's name, comment, lock flag and numeric and string identifiers; PostSharp's
 * NotifyPropertyChanged aspect raises change notifications when these properties change.
 */
using PostSharp.Patterns.Model;
using Shared.ViewModel;

namespace GARDENOR.Auth
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTSimpleAuthGroupDto : GTBindableBaseNoValidation
    {
        public string Comment { get; set; }

        public string GroupName { get; set; }

        public long IntId { get; set; }

        public bool Locked { get; set; }

        public string StringId { get; set; }
    }
}
