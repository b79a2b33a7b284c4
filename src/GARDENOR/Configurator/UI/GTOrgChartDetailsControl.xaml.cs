/*
 * Standard-access user control that only loads its XAML and, on creation, asks the help browser to
 * show the project organisation page.
 */
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using GARDENOR.Shared.UI.Generics;

namespace GARDENOR.Configurator.UI
{
    public partial class GTOrgChartDetailsControl : GTUserControl
    {
        public GTOrgChartDetailsControl() : base(1L, GTAccessGroupType.Standard)
        {
            InitializeComponent();
            GTMessenger.Send(new GTHelpBrowseMessage("orga_projects.html"));
        }
    }
}
