/*
 * Code-behind for a combo box control with two required GTYesNo dependency properties,
 * SelectedValue and Watermark. Its tooltip handler fills each tooltip from the data context before
 * the tooltip opens.
 */
using GARDENOR.Messages;
using Shared.Enums.SUT;
using System.Windows;
using System.Windows.Controls;
using Shared.Extensions;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Xaml;

namespace GARDENOR.Shared.UI;

[DependencyObject]
public partial class GTWatermarkComboBox
{
    [Required]
    [DependencyProperty]
    public GTYesNo SelectedValue { get; set; }
    
    [Required]
    [DependencyProperty]
    public GTYesNo Watermark { get; set; }

    public GTWatermarkComboBox()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The element's Tag is the key passed to the view model's GetToolTip. If the lookup returns
    /// nothing or empty text, the tooltip is kept closed and the event is marked handled.
    /// </summary>
    private void RefreshToolTipValues(object sender, ToolTipEventArgs e)
    {
        if (sender is not FrameworkElement element)
        {
            return;
        }
        var tooltip = (DataContext as IGTHasToolTip)?.GetToolTip(element.Tag.ToString());
        if (element.ToolTip is not ToolTip control) return;
        control.DataContext = tooltip;
        if (tooltip is not null && !tooltip.Value.IsEmpty()) return;
        control.IsOpen = false;
        e.Handled = true;
    }
}
