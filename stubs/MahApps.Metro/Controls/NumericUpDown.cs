// Stand-in for MahApps.Metro NumericUpDown: a text box for a nullable number kept between Minimum and Maximum, with
// up and down buttons stepping by Interval; each change of Value raises ValueChanged.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls;

public class NumericUpDown : Control
{
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(nameof(ValueChanged),
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double?>), typeof(NumericUpDown));

    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double?),
        typeof(NumericUpDown), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, e) => ((NumericUpDown)d).RaiseEvent(
                new RoutedPropertyChangedEventArgs<double?>((double?)e.OldValue, (double?)e.NewValue, ValueChangedEvent)),
            (d, v) => v is double x ? Math.Max(((NumericUpDown)d).Minimum, Math.Min(((NumericUpDown)d).Maximum, x)) : v));

    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double),
        typeof(NumericUpDown), new PropertyMetadata(double.MinValue, (d, _) => d.CoerceValue(ValueProperty)));

    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double),
        typeof(NumericUpDown), new PropertyMetadata(double.MaxValue, (d, _) => d.CoerceValue(ValueProperty)));

    public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(nameof(Interval), typeof(double),
        typeof(NumericUpDown), new PropertyMetadata(1d));

    static NumericUpDown() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));

    public event RoutedPropertyChangedEventHandler<double?> ValueChanged
    {
        add => AddHandler(ValueChangedEvent, value);
        remove => RemoveHandler(ValueChangedEvent, value);
    }

    public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // A click steps by exactly Interval; unlike MahApps, there is no speed-up while a button
        // is held, no arrow-key or mouse-wheel stepping, and no ValueIncremented or
        // ValueDecremented event.
        if (GetTemplateChild("PART_NumericUp") is ButtonBase up) up.Click += (_, _) => Value = Value.GetValueOrDefault() + Interval;
        if (GetTemplateChild("PART_NumericDown") is ButtonBase down) down.Click += (_, _) => Value = Value.GetValueOrDefault() - Interval;
    }
}
