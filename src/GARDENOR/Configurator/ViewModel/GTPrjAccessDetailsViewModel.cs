using GARDENOR.Configurator.UI.Controls;
using Shared.ViewModel;

namespace GARDENOR.Configurator.ViewModel {
    /// <summary>
    /// Holds the state of one access entry while project access is configured; every member is a
    /// plain auto-property.
    /// </summary>
    public class GTPrjAccessDetailsViewModel : GTBindableBaseNoValidation {

        public string AccessPath { get; set; }
        public GTAuthMemberControl AuthMemberElement { get; set; }
        public GTNamedComputerGrid ComputerElement { get; set; }
        /// <summary>
        /// Stored as given; nothing in this class checks it against TreeItem.
        /// </summary>
        public bool ParentIsStandard { get; set; }
        public GTTreeViewUnitItem TreeItem { get; set; }
        public GTNamedUserGrid UserElement { get; set; }
    }
}
