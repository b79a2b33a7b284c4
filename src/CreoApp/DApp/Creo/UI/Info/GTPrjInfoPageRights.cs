/*
 * Appends a translated "given rights" heading and a two-column table to the FlowDocument, with one
 * row per permission of the current user. Each row pairs a bold translated label with the
 * permission's ToString text, which is itself used as a translation key; for a bool that key is
 * "True" or "False". The row order in this method is the order the reader sees.
 */
using CreoApp.DApp.Creo.Enums;
using GARDENOR.Dict;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.ValidationContext;
using Shared.Extensions;
using Shared.i18n;
using Shared.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;

namespace CreoApp.DApp.Creo.UI.Info
{
    public static class GTPrjInfoPageRights
    {
        public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
        {
            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_Given_Rights"), "a_17", false));


            var architecture = GTFlowDocumentHelper.TableTwoColumns(null, null);
            // All rows go into this one group, which is attached to the table only after the last
            // row is added.
            var architectureContent = new TableRowGroup();


            // Read once into a local so that every row below takes its value from the same user
            // context; its UserRights supplies each value shown.
            var userContext = GTContextProvider.LazyLoadContext.UserContext.Value;

            // Label and value are tied together only by sitting in the same TableRow, so a new
            // right is added by copying one block and changing both the label key and the
            // UserRights property.
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_ProjectConfig"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanEnterProjectConfigurator.ToString()))),
                }
            });


            // A row whose left cell uses the label key User_Right_CanPauseSync and whose right
            // cell shows UserRights.CanPauseSync.
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_CanPauseSync"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanPauseSync.ToString()))),
                }
            });

            // The label key is spelled User_Right_GTfC_Admin while the property is IsGtfcAdmin;
            // the key must match the translation entry exactly as written here.
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_GTfC_Admin"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.IsGtfcAdmin.ToString()))),
                }
            });

            // This row and the ones after it follow the same pattern: a bold translated key on the
            // left, the translated value text on the right.
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_Can_Work_On_Server"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanWorkOnServer.ToString()))),
                }
            });

            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_Can_See_Licenses"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanSeeLicenses.ToString()))),
                }
            });
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_Can_Borrow_Licenses"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanBorrowLicenses.ToString()))),
                }
            });
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_Can_Disable_Configs"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanDisableConfigs.ToString()))),
                }
            });
            // The value comes from CanSeeAutoProject, while the label key reads Auto_Projects.
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_Can_See_Auto_Projects"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanSeeAutoProject.ToString()))),
                }
            });
            // This label key is User_Sees_Analyze, without the User_Right_ prefix the other rows
            // use, so a translation must exist under that exact key.
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Sees_Analyze"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanSeeAnalyze.ToString()))),
                }
            });
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_Sees_Customization_Ui"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanSeeUserCustomUi.ToString()))),
                }
            });
            // The label key speaks of project information, but the value shown is
            // UserRights.CanCreateProjectReport; changing either cell alone changes what the row
            // pairs together.
            architectureContent.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("User_Right_Sees_Project_Information"),fontWeight: FontWeights.Bold),
                     GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation((userContext.UserRights.CanCreateProjectReport.ToString()))),
                }
            });

            // The group is attached only once it is complete, so the table holds every row before
            // it goes into the document.
            architecture.RowGroups.Add(architectureContent);

            // Added last, so the table sits directly under the heading from the start of the
            // method.
            doc.Blocks.Add(architecture);
        }
    }
}
