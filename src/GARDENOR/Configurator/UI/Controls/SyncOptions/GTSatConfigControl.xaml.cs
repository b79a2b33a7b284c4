/*
 * Builds its XAML content only, passing -1 and the Standard access group to the base constructor.
 */
using Shared.DB.Enums;
namespace GARDENOR.Configurator.UI.Controls.SyncOptions;

public partial class GTSatConfigControl
{
#region Public Constructors

    public GTSatConfigControl() : base(-1, GTAccessGroupType.Standard) {
        InitializeComponent();
    }

#endregion Public Constructors
}
