/*
 * Holds one named access group tied to a system environment id, plus a selection flag, with change
 * notification supplied by the PostSharp NotifyPropertyChanged aspect.
 */
using PostSharp.Patterns.Model;
using Shared.DB.Enums;
using Shared.ViewModel;

namespace GARDENOR.DApp.Inventor.UI.ViewModel
{
    [NotifyPropertyChanged]
    public class GTActiveGroupItem: GTBindableBaseNoValidation
    {
        /// <summary>
        /// The only constructor always overwrites this ExData default.
        /// </summary>
        public GTAccessGroupType AccessType { get; set; } = GTAccessGroupType.ExData;
        public bool IsSelected { get; set; } = false;
        public string Name { get; set; }
        public long SysEnvId { get; set; }

        public GTActiveGroupItem(string name, long sysEnvId, GTAccessGroupType accessType)
        {
            Name = name;
            SysEnvId = sysEnvId;
            AccessType = accessType;
        }
    }
}
