/*
 * A list item control that shows either a standard icon or a custom image, together with a display
 * name and description, all exposed as dependency properties for its style to bind. Callers set
 * ImageSource. OnPropertyChanged runs it through GTUriToCachedImageConverter and, when that yields
 * a BitmapImage or DrawingImage, stores it in the read-only Image and turns CustomIconVisibility
 * on and StandardIconVisibility off. Any other outcome, including a converter exception, clears
 * Image and restores the standard icon. Marker brushes fall back to theme resources when set to
 * null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Shared.Converter;

namespace GARDENOR.Shared.UI
{
    public class GTStandardListItem : ContentControl
    {
        static GTStandardListItem()
        {
            // Makes implicit style lookup use a style keyed by this type rather than
            // ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (GTStandardListItem),
                new FrameworkPropertyMetadata(typeof (GTStandardListItem)));
        }

        /// <summary>
        /// Has a private setter. In this class only OnPropertyChanged changes it, always to the
        /// opposite of StandardIconVisibility.
        /// </summary>
        [Bindable(true)]
        public Visibility CustomIconVisibility
        {
            get { return (Visibility)GetValue(CustomIconVisibilityProperty); }
            private set { SetValue(CustomIconVisibilityProperty, value); }
        }

        [Bindable(true)]
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        [Bindable(true)]
        public Visibility DescriptionVisibility
        {
            get { return (Visibility)GetValue(DescriptionVisibilityProperty); }
            set { SetValue(DescriptionVisibilityProperty, value); }
        }

        [Bindable(true)]
        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        [Bindable(true)]
        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        [Bindable(true)]
        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        /// <summary>
        /// Holds the converted image, not the raw source. It is typed object here but registered as
        /// ImageSource, and this class writes only BitmapImage, DrawingImage or UnsetValue to it.
        /// </summary>
        [Bindable(true)]
        public object Image
        {
            get { return GetValue(ImageProperty); }
            private set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// Raw input for the icon. It is typed object because the value is passed straight to the
        /// converter, which decides whether it becomes an image.
        /// </summary>
        [Bindable(true)]
        public object ImageSource
        {
            get { return GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        [Bindable(true)]
        public Brush SelectedMarkerBackground
        {
            // The registered default is Brushes.Transparent, so the resource fallback is used only
            // when the property is explicitly set to null, and FindResource throws if the key
            // cannot be found.
            get { return (Brush)GetValue(SelectedMarkerBackgroundProperty) ?? (Brush)FindResource("GT.Brushes.ProjectSelected"); }
            set { SetValue(SelectedMarkerBackgroundProperty, value); }
        }

        [Bindable(true)]
        public Visibility StandardIconVisibility
        {
            get { return (Visibility)GetValue(StandardIconVisibilityProperty); }
            private set { SetValue(StandardIconVisibilityProperty, value); }
        }

        [Bindable(true)]
        public Visibility TestImage
        {
            get { return (Visibility) (GetValue(TestImageProperty) ?? Visibility.Visible); }
            private set { SetValue(TestImageProperty, value); }
        }

        [Bindable(true)]
        public TextDecorationCollection TitleDecoration
        {
            get { return (TextDecorationCollection)GetValue(TitleDecorationProperty); }
            set { SetValue(TitleDecorationProperty, value); }
        }

        [Bindable(true)]
        public Brush UnselectedMarkerBackground
        {
            get
            {
                // Same null-only fallback as SelectedMarkerBackground, here to the MahApps Gray4
                // brush.
                return (Brush) GetValue(UnselectedMarkerBackgroundProperty) ??
                       (Brush) FindResource("MahApps.Brushes.Gray4");
            }
            set { SetValue(UnselectedMarkerBackgroundProperty, value); }
        }

        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string),
            typeof(GTStandardListItem), new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Defaults to null, so an item starts with the standard icon until a source is set.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
            typeof(object), typeof(GTStandardListItem), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description",
            typeof(string), typeof(GTStandardListItem),
            new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty TestImageProperty = DependencyProperty.Register("TestImage",
            typeof(Visibility), typeof(GTStandardListItem),
            new FrameworkPropertyMetadata(Visibility.Visible,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty SelectedMarkerBackgroundProperty = DependencyProperty.Register("SelectedMarkerBackground",
                typeof(Brush), typeof(GTStandardListItem),
                new FrameworkPropertyMetadata(Brushes.Transparent,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty UnselectedMarkerBackgroundProperty = DependencyProperty.Register("UnselectedMarkerBackground",
                typeof(Brush), typeof(GTStandardListItem),
                new FrameworkPropertyMetadata(Brushes.Transparent,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(GTStandardListItem),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// The icon size defaults to 22.5 by 22.5; IconHeight below uses the same value.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(double),
            typeof(GTStandardListItem), new FrameworkPropertyMetadata(22.5,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(double),
            typeof(GTStandardListItem), new FrameworkPropertyMetadata(22.5,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// The two icon visibilities start as Visible and Collapsed, so the standard icon shows
        /// until a source converts successfully.
        /// </summary>
        public static readonly DependencyProperty StandardIconVisibilityProperty = DependencyProperty.Register("StandardIconVisibility",
            typeof(Visibility), typeof(GTStandardListItem),
            new FrameworkPropertyMetadata(Visibility.Visible,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty CustomIconVisibilityProperty = DependencyProperty.Register("CustomIconVisibility",
            typeof(Visibility), typeof(GTStandardListItem),
            new FrameworkPropertyMetadata(Visibility.Collapsed,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty DescriptionVisibilityProperty = DependencyProperty.Register("DescriptionVisibility",
            typeof(Visibility), typeof(GTStandardListItem),
            new FrameworkPropertyMetadata(Visibility.Visible,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Defaults to null, meaning the title carries no decoration.
        /// </summary>
        public static readonly DependencyProperty TitleDecorationProperty = DependencyProperty.Register("TitleDecoration",
            typeof(TextDecorationCollection), typeof(GTStandardListItem),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only ImageSource changes are handled here; every other property just gets the base
            // handling.
            base.OnPropertyChanged(e);
            if (e.Property != ImageSourceProperty) return;

            // Exceptions from the converter are swallowed, so a bad source falls through to the
            // standard-icon branch below.
            try
            {
                // The converter is called with BitmapImage as the target type and a null parameter
                // and culture. Its result is accepted only if it is a BitmapImage or DrawingImage.
                var dparam = new GTUriToCachedImageConverter().Convert(e.NewValue, typeof(BitmapImage), null, null);
                if (dparam is BitmapImage || dparam is DrawingImage)
                {
                    // Example: a source the converter turns into a BitmapImage sets Image to that
                    // bitmap, shows the custom icon and collapses the standard one.
                    Image = dparam;
                    CustomIconVisibility = Visibility.Visible;
                    StandardIconVisibility = Visibility.Collapsed;
                    return;
                }
            }
            catch
            {
            }

            // Reached on a null or non-image result or after an exception. Assigning UnsetValue
            // removes the local Image value, so Image returns to its registered default of null.
            Image = DependencyProperty.UnsetValue;
            CustomIconVisibility = Visibility.Collapsed;
            StandardIconVisibility = Visibility.Visible;
        }
    }
}
