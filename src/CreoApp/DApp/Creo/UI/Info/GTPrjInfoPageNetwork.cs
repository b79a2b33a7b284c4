/*
 * Renders the network-connection section of the project info document. It adds a translated
 * second-level heading, then two sub-sections, each a subheading followed by a three-row table.
 * Both tables take their values from the standard system settings read through the validation
 * context. The first table covers the tools drive mapping and the second the user drive mapping,
 * and they are appended in that order.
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
    public static class GTPrjInfoPageNetwork
    {

        public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
        {
            // Resolving the lazily loaded validation context gives access to SystemEnvHandler, the
            // source of every value shown in this section.
            var valCtx = GTContextProvider.LazyLoadContext.ValidationContext.Value;
            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_Net_Settings"), "a_2", false));
            doc.Blocks.Add(GTFlowDocumentHelper.H3(GTLangUtil.GetTranslation("Network_Connection_TitleStools")));
            // The reconnect setting is an enum, so it goes through GetDisplayNameAttribute to show
            // its display name. The path and drive letter are shown as stored strings.
            doc.Blocks.Add(CreateTable(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().StoolsLwPath, valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().StoolsLw, GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().StoolsLwMapping)));

            doc.Blocks.Add(GTFlowDocumentHelper.H3(GTLangUtil.GetTranslation("Network_Connection_TitleUser")));
            doc.Blocks.Add(CreateTable(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().UserServer, valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().UserLw, GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().UserLwMapping)));
        }

        /// <summary>
        /// Builds a two-column table of three label/value rows in a fixed order: network path,
        /// drive letter, reconnect. Labels are translated, left-aligned and bold, and values are
        /// inserted as given.
        /// </summary>
        private static Table CreateTable(string path, string letter, string reconnect )
        {
            var table = GTFlowDocumentHelper.TableTwoColumns();
            var rg = new TableRowGroup();
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Network_Connection_Netpath"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(path)
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Network_Connection_DriveLetter"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(letter)
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Network_Connection_Reconnect"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(reconnect)
            }
            }
           );
            table.RowGroups.Add(rg);
            return table;
        }
    }
}
