/*
 * Builds the front page of the project report: a header image, a title row, a table of contents
 * and a footer image, appended to the given FlowDocument in that order. Each TOC entry carries an
 * anchor id "a_N" that must equal the id used by the section that renders that chapter, such as
 * "a_1" in GTPrjInfoPageInfo. Entries are listed in the order of the calls, not in anchor-number
 * order; for example "a_21" follows "a_15", and "a_22" comes before "a_20". The header and footer
 * images are loaded from GTAbstractGlobals.BaseUri, which therefore has to be set before Create
 * runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Dict;
using Shared;
using Shared.i18n;
using Shared.Util;

namespace CreoApp.DApp.Creo.UI.Info;

public static class GTPrjInfoPageToc
{
    public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
    {
        // Header mit Image
        doc.Blocks.Add(Header());

        // Content
        Paragraph titlePara = GTFlowDocumentHelper.H1(
            $"{GTAppUtil.AppName} {typeof(GARDENOR.App).Assembly.GetName().Version} - {GTLangUtil.GetTranslation("Creo_Info_Project_Report")}",
            "a_0", false);

        // The title column sizes to its content, and the date column is fixed at 160 pixels on the
        // right.
        var titleTable = GTFlowDocumentHelper.TableTwoColumns(new GridLength(600, GridUnitType.Auto),
            new GridLength(160, GridUnitType.Pixel));
        var titleSection = new TableRowGroup();
        TableCell titleCell = GTFlowDocumentHelper.TableCell(titlePara, TextAlignment.Left, FontWeights.Bold);
        // The "d" format prints today's date in the current culture's short date pattern.
        TableCell versionCell =
            GTFlowDocumentHelper.TableCell(GTFlowDocumentHelper.H1(DateTime.Now.ToString("d"), "", false),
                TextAlignment.Right,
                FontWeights.Bold);
        // The cell font size is set to the title paragraph's size so the date renders as large as
        // the title beside it.
        versionCell.FontSize = titlePara.FontSize;
        titleSection.Rows.Add(new() { Cells = { titleCell, versionCell } });
        titleTable.RowGroups.Add(titleSection);
        doc.Blocks.Add(titleTable);

        // hasNavigation and doc are passed through so the helper can decide how the entry links to
        // its anchor in this same document.
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_General_Project_Details"),
            "a_1", hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Net_Settings"), "a_2",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry("GENIUS TOOLS Starter App", "a_3", hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Config_Area_EnvAdd"), "a_4",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Config_Area_Sync"), "a_5", hasNavigation,
            doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Given_Licensing"), "a_6",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Control_Title"), "a_7",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Delete_Local_Config"), "a_8",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Write_Local_Config"), "a_9",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Config_Area_Wt"), "a_10",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Used_Files"), "a_11", hasNavigation,
            doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Batch_Files"), "a_12",
            hasNavigation,
            doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry($"Config.sup", "a_13", hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry($"Config.pro", "a_14", hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry($"Customization.ui", "a_15", hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry($"Dynamic Customization.ui", "a_21", hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry($"Config.val", "a_16", hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Given_Rights"), "a_17",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_Appendix"), "a_18",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_All_Env_Variables"), "a_19",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_created_config_sup"), "a_22",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_created_config_pro"), "a_20",
            hasNavigation, doc));
        doc.Blocks.Add(GTFlowDocumentHelper.TocEntry(GTLangUtil.GetTranslation("Creo_Info_created_config_val"), "a_23",
            hasNavigation, doc));

        // footer
        doc.Blocks.Add(Footer());
    }

    /// <summary>
    /// The footer is built with BreakPageBefore set to false, so it stays on the same page as the
    /// last TOC entry.
    /// </summary>
    private static Section Footer()
    {
        var footer = LoadImage(new(GTAbstractGlobals.BaseUri, @"Resources\GalroraFooter.png"));
        return new(new BlockUIContainer(new System.Windows.Controls.Image() { Source = footer })) { BreakPageBefore = false };
    }

    private static Section Header()
    {
        // Building a Uri from a null base throws, so this fails if BaseUri is still null.
        var header = LoadImage(new (GTAbstractGlobals.BaseUri, @"Resources\GalroraHeader.png"));
        return new(new BlockUIContainer(new System.Windows.Controls.Image() { Source = header }));
    }

    /// <summary>
    /// CacheOption.OnLoad reads the whole image during EndInit instead of deferring it. Freeze then
    /// makes the bitmap immutable, so it can be shared, including across threads.
    /// </summary>
    private static BitmapImage LoadImage(Uri uri)
    {
        var image = new BitmapImage();
        image.BeginInit();
        image.UriSource = uri;
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.EndInit();
        image.Freeze();
        return image;
    }
}
