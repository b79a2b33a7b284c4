using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Shared.Calculation.Context;
using Shared.Controls.Base;
using Shared.DApp.Generic;
using Shared.Extensions;
using Date = Shared.Controls.Date;
using File = Shared.Controls.File;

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
