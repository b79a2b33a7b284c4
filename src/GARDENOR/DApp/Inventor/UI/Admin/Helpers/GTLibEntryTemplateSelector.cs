/*
 * Picks the template for a library entry by its LibType. Appearance and Physical get the Protein
 * template, ContentCenter gets its own, and every other type gets the project-path template. Items
 * that are not library DTOs also get the Protein template.
 */
using System.Windows;
using System.Windows.Controls;
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System.Dto;

namespace GARDENOR.DApp.Inventor.UI.Admin.Helpers;

public class GTLibEntryTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Assigned from XAML; the selector returns whatever has been set, including null.
    /// </summary>
    public DataTemplate ContentCenterLibTemplate { get; set; } = null!;
    public DataTemplate ProjectPathLibTemplate { get; set; } = null!;
    public DataTemplate ProteinLibTemplate { get; set; } = null!;

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (item is IGTInvLibDto contextItem)
        {
            return ChooseTemplate(contextItem);
        }

        return ProteinLibTemplate;
    }

    private DataTemplate ChooseTemplate(IGTInvLibDto item)
    {
        return item.LibType switch
        {
            GTInvLibType.Appearance => ProteinLibTemplate,
            GTInvLibType.Physical => ProteinLibTemplate,
            GTInvLibType.ContentCenter => ContentCenterLibTemplate,
            _ => ProjectPathLibTemplate
        };
    }
}
