/*
 * A Canvas used as a selection marker that switches its Background and fixed width between a
 * selected and an unselected pair of values when IsSelected changes. The four appearance
 * properties only supply values. OnPropertyChanged copies the matching pair onto Background,
 * MinWidth and MaxWidth, so those values are read at the moment IsSelected flips.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GARDENOR.Shared.UI
{
	public class GTMarker : Canvas
	{
		static GTMarker()
		{
			// Directs implicit style lookup to a style keyed by GTMarker instead of Canvas's.
			DefaultStyleKeyProperty.OverrideMetadata(typeof (GTMarker), new FrameworkPropertyMetadata(typeof (GTMarker)));
		}

		/// <summary>
		///     Gets/sets whether the current page is selected.
		/// </summary>
		[Bindable(true), Category("Appearance")]
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		/// <summary>
		///     Gets/sets the background of a view page when IsSelected is true.
		/// </summary>
		[Bindable(true), Category("Appearance")]
		public Brush SelectedBackground
		{
			// The registered default is Brushes.Black, so the theme resource fallback applies only
			// when the property was explicitly set to null; FindResource throws if that key is not
			// in scope.
			get { return (Brush) GetValue(SelectedBackgroundProperty) ?? (Brush) FindResource("MahApps.Brushes.ThemeForeground"); }
			set { SetValue(SelectedBackgroundProperty, value); }
		}

		/// <summary>
		///     Gets/sets the width of a view page when IsSlected is true.
		/// </summary>
		[Bindable(true), Category("Appearance")]
		public double SelectedWidth
		{
			get { return (double)GetValue(SelectedWidthProperty); }
			set { SetValue(SelectedWidthProperty, value); }
		}

		/// <summary>
		///     Gets/sets the background of a view page when IsSlected is false.
		/// </summary>
		[Bindable(true), Category("Appearance")]
		public Brush UnselectedBackground
		{
			get { return (Brush) GetValue(UnselectedBackgroundProperty) ?? (Brush) FindResource("MahApps.Brushes.ThemeForeground"); }
			set { SetValue(UnselectedBackgroundProperty, value); }
		}

		/// <summary>
		///     Gets/sets the width of a view page when IsSlected is false.
		/// </summary>
		[Bindable(true), Category("Appearance")]
		public double UnselectedWidth
		{
			get { return (double)GetValue(UnselectedWidthProperty); }
			set { SetValue(UnselectedWidthProperty, value); }
		}

		public static readonly DependencyProperty UnselectedBackgroundProperty = DependencyProperty.Register("UnselectedBackground",
			typeof (Brush), typeof (GTMarker), new FrameworkPropertyMetadata(Brushes.Black,
				FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register("SelectedBackground",
			typeof (Brush), typeof (GTMarker), new FrameworkPropertyMetadata(Brushes.Black,
				FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		/// <summary>
		/// Defaults to false. WPF raises OnPropertyChanged only when the effective value changes,
		/// so a marker that stays unselected never has the unselected values applied by this class.
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected",
			typeof (bool), typeof (GTMarker), new FrameworkPropertyMetadata(false,
				FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		/// <summary>
		/// Both widths default to 4.5, so by default selecting changes only the brush, not the
		/// width.
		/// </summary>
		public static readonly DependencyProperty SelectedWidthProperty = DependencyProperty.Register("SelectedWidth",
			typeof (double), typeof (GTMarker), new FrameworkPropertyMetadata(4.5,
				FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty UnselectedWidthProperty = DependencyProperty.Register("UnselectedWidth",
			typeof (double), typeof (GTMarker), new FrameworkPropertyMetadata(4.5,
				FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			// Only IsSelected triggers the swap; later changes to the brushes or widths are picked
			// up at the next IsSelected change.
			if (e.Property != IsSelectedProperty) return;

			if (IsSelected)
			{
				// The getters are used, so a brush set to null resolves to the theme resource
				// here.
				Background = SelectedBackground;
				// Giving MinWidth and MaxWidth the same value pins the arranged width; for
				// example, SelectedWidth 4.5 yields exactly 4.5.
				MinWidth = SelectedWidth;
				MaxWidth = SelectedWidth;
				return;
			}

			Background = UnselectedBackground;
			MinWidth = UnselectedWidth;
			MaxWidth = UnselectedWidth;
		}
	}
}
