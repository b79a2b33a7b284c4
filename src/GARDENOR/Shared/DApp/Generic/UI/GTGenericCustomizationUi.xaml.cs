/*
 * Code-behind for a customization user control that only loads its XAML layout through
 * InitializeComponent and adds no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Shared.DApp.Generic;
using Shared.Extensions;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Generic.UI
{
    public partial class GTGenericCustomizationUi : UserControl
    {
        public GTGenericCustomizationUi()
        {
            this.InitializeComponent();
        }
    }
}
