/*
 * Appends the "general project details" part of the project report to a FlowDocument. It adds an
 * H2 heading carrying anchor "a_1", the id that the table-of-contents entry in GTPrjInfoPageToc
 * links to. Next comes a header table showing the project image, name, release, description and
 * borrow end date. Last is a two-column label/value table with the starter executable, the current
 * user's name, e-mail and comment, the machine name, each current unit, the project collection and
 * the project folder. The user record is looked up by the current user name, and missing data
 * shows as empty cells.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Context;
using GARDENOR.Dict;
using Shared.Converter;
using Shared.i18n;
using Shared.Util;

namespace CreoApp.DApp.Creo.UI.Info;

public static class GTPrjInfoPageInfo
{
    public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc,
        bool hasNavigation = true)
    {
        // Header mit Image                           

        doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_General_Project_Details"), "a_1"));
        // The header table has a fixed 45-pixel image column, matching the 45x45 image, and two
        // star columns that share the remaining width equally.
        var table = new Table();
        table.BorderThickness = new Thickness(0, 1, 0, 1);
        // FindResource throws if the brush key is missing from the application resources, so this
        // needs a running WPF application that defines it.
        table.BorderBrush = (System.Windows.Media.Brush)System.Windows.Application.Current!.FindResource("MahApps.Brushes.Gray.MouseOver")!;

        table.CellSpacing = 0;
        // Create 3 columns and add them to the table's Columns collection.
        table.Columns.Add(new TableColumn { Width = new GridLength(45, GridUnitType.Pixel) });
        table.Columns.Add(new TableColumn { Width = new GridLength(45, GridUnitType.Star) });
        table.Columns.Add(new TableColumn { Width = new GridLength(45, GridUnitType.Star) });

        // The image cell spans both header rows, so the second row needs only two cells.
        var imgCell = new TableCell(new BlockUIContainer(new System.Windows.Controls.Image
                          { Width = 45, Height = 45, Source = (System.Windows.Media.ImageSource?)new GTUriToCachedImageConverter().Convert(prj.Img, typeof(BitmapImage), null!, null!) })) { RowSpan = 2 };
        TableCell titleCell = GTFlowDocumentHelper.TableCell(prj.DisplayName);
        TableCell descriptionCell = GTFlowDocumentHelper.TableCell(prj.Description);
        TableCell versionCell = GTFlowDocumentHelper.TableCell(prj.Release, TextAlignment.Right);
        TableCell expirationCell = GTFlowDocumentHelper.TableCell(prj.BorrowEndDate, TextAlignment.Right);

        // Only one row group is ever added here, so RowGroups[0] is the group created on this
        // line.
        table.RowGroups.Add(new());
        table.RowGroups[0].Rows.Add(new()
        {
            Cells =
                {
                    imgCell,
                    titleCell,
                    versionCell
                }
        }); // Title
        // Column 1 is still taken by the spanning image cell, so the description lands in column 2
        // and the expiration date in column 3, under title and version.
        table.RowGroups[0].Rows.Add(new() { Cells = { descriptionCell, expirationCell } }); // description


        // Header mit Image ENDE                                

        var section = new Section(table) { };
        doc.Blocks.Add(section);

        // General Project Details
        var projectDetails = GTFlowDocumentHelper.TableTwoColumns();
        // May return no user; the e-mail and comment rows below then fall back to empty strings
        // through the null-conditional access.
        var user = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetUserByName(GTAppUtil.GetUserName());

        var projectDetailsSection = new TableRowGroup();
        projectDetailsSection.Rows.Add(new()
        {
            Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Creo_Info_Starter_App_Dir"),
                    fontWeight:FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTAppUtil.GetExecutable())
            }
        });

        projectDetailsSection.Rows.Add(new()
        {
            Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Popup_SelectUsers_Name"),
                    fontWeight:FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTAppUtil.GetUserName())
            }
        }); // user name

        projectDetailsSection.Rows.Add(new()
        {
            Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Popup_SelectUsers_Email"),
                    fontWeight:FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(user?.TxtEmail??string.Empty)
            }
        }); // e-mail

        projectDetailsSection.Rows.Add(new()
        {
            Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Creo_Info_User_Comment"),
                    fontWeight: FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(user?.TxtComment??string.Empty)
            }
        }); // comment

        projectDetailsSection.Rows.Add(new()
        {
            Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("AllComputer_Name"),
                    fontWeight:FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(Environment.MachineName)
            }
        }); // computer name
        // Adds two rows per current unit, its name and its config directory. A null item or unit
        // yields empty values rather than skipping the pair, and no units adds no rows.
        foreach (var item in GTContextProvider.LazyLoadContext.Globals.Value.CurrentUnits)
        {
            projectDetailsSection.Rows.Add(new()
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Creo_Info_Current_Unit"),
                        fontWeight:FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(item?.Unit?.TxtUnitName??string.Empty)
                }
            }); // unit name
            projectDetailsSection.Rows.Add(new()
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Unit_Directory"),
                        fontWeight:FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(item?.Unit?.TxtConfigPath??string.Empty)
                }
            }); // unit directory
        }

        projectDetailsSection.Rows.Add(new()
        {
            Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Creo_Info_Current_Project_Collection"),
                    fontWeight:FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTContextProvider.LazyLoadContext.ValidationContext.Value.CurrentProjectCollection??string.Empty)
            }
        }); // project collection
        
        projectDetailsSection.Rows.Add(new()
        {
            Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Creo_Information_ProjectFolder"),
                    fontWeight: FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(model.ProjectDir)
            }
        }); // project folder

        projectDetails.RowGroups.Add(projectDetailsSection);
        // The details table follows the header section, so its rows appear below the project
        // header in the document.
        doc.Blocks.Add(projectDetails);
    }
}
