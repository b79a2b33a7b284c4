/*
 * Code-behind for an admin control whose XAML panel ConfigContent gets child elements appended, in
 * call order, through AddToContent.
 */
using System.Windows;
using System.Windows.Controls;
using Shared.Extensions;

namespace GARDENOR.Shared.DApp.Generic.UI.Admin
{
    public partial class GTGenericAdminControl
    {
        public GTGenericAdminControl()
        {
            this.InitializeComponent();
        }

        public void AddToContent(UIElement element)
        {
            ConfigContent.Children.Add(element);
        }
    }
}
