/*
 * Holds the access details for a project tree node: its access path, the node itself and, unless
 * the parent is missing or a standard group, user, computer and member controls built for that
 * parent group.
 */
using GARDENOR.Configurator.UI.Controls;
using Shared.DB.Enums;
using Shared.ViewModel;

namespace GARDENOR.Configurator.ViewModel {
    public class GTPrjAccessDetailsViewModel : GTBindableBaseNoValidation {

        /// <summary>
        /// The members of the group above the project node have access; under the standard folder everyone has.
        /// </summary>
        public GTPrjAccessDetailsViewModel(string accessPath, GTTreeViewUnitItem treeItem)
        {
            AccessPath = accessPath;
            TreeItem = treeItem;
            // A node with no parent counts as under the standard folder too, so the lines below
            // never read a null parent.
            ParentIsStandard = treeItem.Parent is null or { UnitType: GTAccessGroupType.Standard };
            // In this case the three element properties stay null.
            if (ParentIsStandard) return;
            UserElement = new GTNamedUserGrid(treeItem.Parent.UnitId, false);
            ComputerElement = new GTNamedComputerGrid(treeItem.Parent.UnitId, false);
            AuthMemberElement = new GTAuthMemberControl(treeItem.Parent.UnitId, false);
        }

        public string AccessPath { get; set; }
        public GTAuthMemberControl AuthMemberElement { get; set; }
        public GTNamedComputerGrid ComputerElement { get; set; }
        public bool ParentIsStandard { get; set; }
        public GTTreeViewUnitItem TreeItem { get; set; }
        public GTNamedUserGrid UserElement { get; set; }
    }
}
