using GARDENOR.Configurator.ViewModel;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace GARDENOR.Configurator.Converter;

/// <summary>
/// This class defines a comparer for TreeView Items and concrete a converter for place of usage.
/// </summary>
public class GTSortingTreeViewConverter : IValueConverter
{
    /// <summary>
    /// Any IList is wrapped in a view; other values pass through unchanged.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo? culture)
    {
        if (value is not IList list)
        {
            return value;
        }
        var collectionView = new ListCollectionView(list);

        // The parameter only switches sorting on; its value is never read.
        if (parameter == null) return collectionView;

        collectionView.CustomSort = new GTTreeItemComparer();
        return collectionView;
    }

    public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo? culture) => null;
}

/// <summary>
/// This class implements a IComparer constraint. Therefore the method Compare must be implemented.
/// </summary>
file class GTTreeItemComparer : IComparer
{
    public int Compare(object? x, object? y)
    {
        // Non-unit items compare as equal and keep their relative order.
        if (x is not GTTreeViewUnitItem firstItem || y is not GTTreeViewUnitItem secondItem) return 0;

        var str1 = firstItem.GroupingType;
        var str2 = secondItem.GroupingType;

        // Items grouped as Last, Breakpoint or UNIT sort after all others.
        var isFirstLast = string.Equals(str1, "Last") || string.Equals(str1, "Breakpoint") || string.Equals(str1, "UNIT");
        var isSecondLast = string.Equals(str2, "Last") || string.Equals(str2, "Breakpoint") || string.Equals(str2, "UNIT");

        if (isFirstLast && !isSecondLast) return 1;

        if (isSecondLast && !isFirstLast) return -1;

        // Within the same group class, names sort ordinally, so uppercase comes before lowercase.
        return string.CompareOrdinal(firstItem.Name, secondItem.Name);
    }
}
