/*
 * Adds a BadgeValue string to the standard list item; it is a dependency property that defaults to
 * an empty string, and changing it invalidates measure and render.
 */
using System.ComponentModel;
using System.Windows;

namespace GARDENOR.Shared.UI
{
	public class GTBadgedListItem : GTStandardListItem
	{
		static GTBadgedListItem()
		{
			// Makes implicit style lookup use a style keyed by this type rather than the base
			// item's.
			DefaultStyleKeyProperty.OverrideMetadata(typeof (GTBadgedListItem), new FrameworkPropertyMetadata(typeof (GTBadgedListItem)));
		}

		[Bindable(true)]
		public string BadgeValue
		{
			get { return (string) GetValue(BadgeValueProperty); }
			set { SetValue(BadgeValueProperty, value); }
		}
        
		public static readonly DependencyProperty BadgeValueProperty = DependencyProperty.Register("BadgeValue",
			typeof (string), typeof (GTBadgedListItem), new FrameworkPropertyMetadata(string.Empty,
				FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
	}
}
