/*
 * Project access item control, built with id -1 and the Project access group type.
 */
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTProjectAccessItem : GTUserControl
{
    public GTProjectAccessItem() : base(-1, GTAccessGroupType.Project)
    {
        InitializeComponent();
    }
}
