/*
 * Picks the WPF data template for a project from how many entries its first selection page holds,
 * and gives each project a hook to rerun that choice. Items that are not IGTGenericProject get the
 * tiny template.
 */
using System.Windows;
using System.Windows.Controls;
using Shared.DApp.Generic;

namespace GARDENOR.Starter.UI.Helpers;

public class GTProjectTemplateSelector : DataTemplateSelector
{
    public DataTemplate CreoProjectTemplate { get; set; } = null!;
    public DataTemplate CreoProjectTemplateLarge { get; set; } = null!;
    public DataTemplate CreoProjectTemplateMagnum { get; set; } = null!;
    public DataTemplate CreoProjectTemplateSmall { get; set; } = null!;
    public DataTemplate CreoProjectTemplateTiny { get; set; } = null!;
    public DataTemplate CreoProjectTemplateXLarge { get; set; } = null!;
    public DataTemplate CreoProjectTemplateXxLarge { get; set; } = null!;
    public DataTemplate StandardProjectTemplate { get; set; } = null!;

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is not IGTGenericProject project)
        {
            return CreoProjectTemplateTiny;
        }

        // Setting the selector to null and back makes WPF run SelectTemplate again, since
        // assigning the same selector would not count as a change; the container must be a
        // ContentPresenter.
        project.ReassignTemplate = () =>
        {
            var presenter = (ContentPresenter)container;
            presenter.ContentTemplateSelector = null;
            presenter.ContentTemplateSelector = this;
        };

        return ChooseCreoTemplate(project);
    }

    private DataTemplate ChooseCreoTemplate(IGTGenericProject item)
    {
        var pages = item.GetSelectionPages();

        // Sizes by first-page count: no pages or 0 entries gives Tiny, 1-2 Small, 3-4 the standard
        // Creo template, 5-6 XLarge, 7-8 XxLarge, and above 8 Magnum; for example, 5 entries give
        // XLarge.
        if (pages.Count == 0 || pages[0].Count == 0)
        {
            return CreoProjectTemplateTiny;
        }

        if (pages[0].Count <= 2)
        {
            return CreoProjectTemplateSmall;
        }

        if (pages[0].Count <= 4)
        {
            return CreoProjectTemplate;
        }

        if (pages[0].Count <= 6)
        {
            return CreoProjectTemplateXLarge;
        }

        if (pages[0].Count <= 8)
        {
            return CreoProjectTemplateXxLarge;
        }

        return CreoProjectTemplateMagnum;
    }
}
