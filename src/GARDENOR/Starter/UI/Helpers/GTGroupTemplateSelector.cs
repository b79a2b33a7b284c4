/*
 * Picks the WPF data template for a project grouping by its type. Custom and Favorite groups get
 * their own templates, while every other type and any item that is not a GTProjectGroupingDto gets
 * StandardGroup.
 */
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Starter.UI.Dialogs;
using Shared.DB.Model;
using Shared.Enums;

namespace GARDENOR.Starter.UI.Helpers;

public class GTGroupTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// The templates start as null and must be assigned before the selector is used.
    /// </summary>
    public DataTemplate CustomGroup { get; set; } = null!;
    public DataTemplate FavGroup { get; set; } = null!;
    public DataTemplate StandardGroup { get; set; } = null!;

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        var selectedTemplate = StandardGroup;

        if (item is not GTProjectGroupingDto group)
        {
            return selectedTemplate;
        }

        selectedTemplate = group.GroupType switch
        {
            GTProjectGrouping.Custom => CustomGroup,
            GTProjectGrouping.Favorite => FavGroup,
            _ => StandardGroup
        };

        return selectedTemplate;
    }
}
