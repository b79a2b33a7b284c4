/*
 * A user control that shows a category, default value, allowed values and description in four
 * named text elements, filled once in the constructor.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.UI.Helper
{
    /// <summary>
    /// Interaction logic for GT_CO_StyledDescription.xaml
    /// </summary>
    public partial class GTStyledDescription : UserControl
    {
        public GTStyledDescription(string cat, string defValue, string values, string desc)
        {
            // Must run first, because the named text elements only exist after the XAML is loaded.
            InitializeComponent();
            Category.Text = cat;
            DefValueValue.Text = defValue;
            ValuesValues.Text = values;
            Desc.Text = desc;
        }
    }
}
