/*
 * Tooltip control with its own default style and a bindable header string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.UI
{
    public class GTToolTip : ToolTip
    {
        public static readonly DependencyProperty ToolTipHeaderProperty =
            DependencyProperty.Register(nameof(ToolTipHeader),
                                        typeof(string),
                                        typeof(GTToolTip));

        static GTToolTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GTToolTip),
                new FrameworkPropertyMetadata(typeof(GTToolTip)));
            // Overrides ShowDuration for DependencyObject, the base of every element, once this
            // static constructor runs, so tooltips stay open for Int32.MaxValue milliseconds,
            // about 24.8 days.
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
                new FrameworkPropertyMetadata(Int32.MaxValue));
        }

        public string ToolTipHeader
        {
            get => (string)GetValue(ToolTipHeaderProperty);
            set => SetValue(ToolTipHeaderProperty, value);
        }
    }
}
