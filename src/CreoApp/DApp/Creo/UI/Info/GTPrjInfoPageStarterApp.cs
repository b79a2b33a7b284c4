/*
 * Renders the starter-app section of the project info document as one heading and one two-column
 * table of client settings. Every value comes from the system settings reached through the
 * validation context. Most rows read the standard settings interface, while the Creo language
 * filter row reads the Creo-specific one. Plain strings such as the desktop link name, path and
 * arguments are shown as stored, enum settings are shown by display name, and the page size falls
 * back to a default when unset. Rows appear in the order they are added, and the table is appended
 * only after all of them exist.
 */
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Dict;
using GARDENOR.Shared.DApp.Creo.UI;
using Shared.Enums;
using Shared.i18n;
using System.Windows.Documents;
using System.Windows;

namespace CreoApp.DApp.Creo.UI.Info
{
    using Database = global::Database;
    public static class GTPrjInfoPageStarterApp
    {
        public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
        {
            // The heading text is a fixed literal rather than a translation key, so it reads the
            // same in every UI language; it is tagged "a_3".
            doc.Blocks.Add(GTFlowDocumentHelper.H2("GENIUS TOOLS Starter App", "a_3", false));
            var table = GTFlowDocumentHelper.TableTwoColumns();
            var rg = new TableRowGroup();

            var valCtx = GTContextProvider.LazyLoadContext.ValidationContext.Value;

            // The three desktop-link rows show strings straight from the settings, with no
            // conversion.
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_Desktop_Link"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().DesktopLinkDisplayName)
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_Execution_Path_Desktop_Link"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().DesktopLinkExecutionPath)
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_Command_Args_Desktop_Link"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().DesktopLinkArguments)
            }
            }
           );
            // From here on the settings are enums, converted with GetDisplayNameAttribute so each
            // cell shows the member's display name.
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_HideSupport"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().DisableSupport))
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_LogProjectsWithoutPermission"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().LogNoProjectPermissions))
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_SendErrorToServer"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().SendErrorResult))
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_ShowInvalidProjects"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().DisplayInvalidProjects))
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_CreoLanguageSelectable"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().DisplayLangSel))
            }
            }
           );

            // This is the only row read from IGTCreoSystemEnvs rather than IGTStandardSystemEnvs;
            // both come from the same SystemEnvHandler.
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Client_Settings_FilterCreoLanguage"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().FilterCreoLang))
            }
            }
           );

            // Shows ItemsPerPage under the Global_Column label. When the setting is null, the
            // null-conditional yields null and the cell falls back to "4"; for example, unset
            // gives "4" while a stored 6 gives "6".
            rg.Rows.Add(new TableRow()
            {
                Cells =
            { GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Global_Column"), TextAlignment.Left, FontWeights.Bold),
            GTFlowDocumentHelper.TableCell(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().ItemsPerPage?.ToString() ?? "4")
            }
           });
            // The row group is attached and the table appended only once, after all ten rows are
            // built, so the section appears as a single table below its heading.
            table.RowGroups.Add(rg);
            doc.Blocks.Add(table);


        }
    }
}
