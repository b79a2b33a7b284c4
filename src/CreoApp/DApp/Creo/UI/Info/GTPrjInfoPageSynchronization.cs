/*
 * Renders the synchronization section of the project info document. A common-settings table always
 * gets the sync on/off row. It gets the rest of the sync settings only when at least one sync
 * server exists and sync is switched on, mixing standard system settings from the validation
 * context with fields from the sync context's server list. After that table, the main server and
 * then each satellite server get their own heading and a four-row detail table built by
 * CreateTable. The main and satellite lookups run inside empty catch blocks, so a failure there
 * just leaves that part out.
 */
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Dict;
using GARDENOR.Shared.DApp.Creo.UI;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Enums;
using Shared.i18n;
using System.Windows.Documents;
using System.Windows;
using System.Linq;

namespace CreoApp.DApp.Creo.UI.Info
{
    using Database = global::Database;
    public static class GTPrjInfoPageSynchronization
    {

        public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
        {
            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Sync_Settings_CommonTitle"), "a_5", false));
            var valCtx = GTContextProvider.LazyLoadContext.ValidationContext.Value;
            // The sync context supplies GetSyncServer, the server list used both for the
            // conditional rows and for the per-server tables below.
            var syncCtx = GTContextProvider.LazyLoadContext.SyncContext.Value;
            var tableCommon = GTFlowDocumentHelper.TableTwoColumns();
            var rgCommon = new TableRowGroup();
            rgCommon.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_Activate"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().SyncActive))
            }
            }
           );
            // Both conditions must hold: if sync is set to anything other than Yes, or the server
            // list is empty, the table keeps only the activation row.
            if (syncCtx.GetSyncServer.Any() && valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().SyncActive == GTYesNo.Yes)
            {
                // mainServer is the first list entry, not necessarily the one flagged IsMain, and
                // it supplies the sync type row. The checksum row below reads the same entry by
                // index 0.
                var mainServer = syncCtx.GetSyncServer!.First();
                rgCommon.Rows.Add(new TableRow()
                {
                    Cells =
                    {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_Destination"), TextAlignment.Left, FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().SyncDestination)
                    }
                }
               );
                // SyncInterval is shown with its default ToString text and no unit label.
                rgCommon.Rows.Add(new TableRow()
                {
                    Cells =
                    {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_Interval"), TextAlignment.Left, FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().SyncInterval.ToString())
                    }
                }
               );
                rgCommon.Rows.Add(new TableRow()
                {
                    Cells =
                    {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_StartWithWindows"), TextAlignment.Left, FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().Autostart))
                    }
                }
               );
                rgCommon.Rows.Add(new TableRow()
                {
                    Cells =
                    {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_SendSyncResults"), TextAlignment.Left, FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().SendResult))
                    }
                }
               );
                rgCommon.Rows.Add(new TableRow()
                {
                    Cells =
                    {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Server_ChecksumCheck"), TextAlignment.Left, FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(syncCtx.GetSyncServer![0].CheckSumValidate))
                    }
                }
               );
                rgCommon.Rows.Add(new TableRow()
                {
                    Cells =
                    {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_Type"), TextAlignment.Left, FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(GTEnumHelperUtil.GetDisplayNameAttribute(mainServer.SyncType))
                    }
                }
               );
                // The usage cell inverts DisableSatServer: any value other than 1 (for example 0)
                // shows the translation of "True", and exactly 1 shows "False".
                rgCommon.Rows.Add(new TableRow()
                {
                    Cells =
                    {
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("SyncServer_Usage"), TextAlignment.Left, FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation(valCtx.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>().DisableSatServer != 1 ? "True" : "False"))
                    }
                }
               );
            }

            tableCommon.RowGroups.Add(rgCommon);
            doc.Blocks.Add(tableCommon);
            try
            {
                // First with a predicate throws when no server is flagged IsMain, and the empty
                // catch then skips this block. Because the lookup runs before the heading is
                // added, no main-server heading appears in that case.
                var mainServerDto = syncCtx.GetSyncServer.First(x => x.IsMain);
                doc.Blocks.Add(GTFlowDocumentHelper.H3(GTLangUtil.GetTranslation("SyncServer_Main_Header_Details")));
                doc.Blocks.Add(CreateTable(mainServerDto));
            }
            catch { }

            try
            {
                // Every server not flagged IsMain counts as a satellite and gets its own heading
                // plus table: three satellites produce three heading/table pairs, and none produce
                // nothing. The Where runs only when the foreach enumerates it, which happens
                // inside the try.
                var otherServersDtos = syncCtx.GetSyncServer.Where(x => !x.IsMain);
                foreach (var o in otherServersDtos)
                {
                    doc.Blocks.Add(GTFlowDocumentHelper.H3(GTLangUtil.GetTranslation("SyncServer_Satellites_Header_Details")));
                    doc.Blocks.Add(CreateTable(o));
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds a four-row, two-column table for one server: name, comment, path and ping. Labels
        /// are translated and bold, except the literal "Ping".
        /// </summary>
        private static Table CreateTable(GTSyncServerDto srv)
        {
            var table = GTFlowDocumentHelper.TableTwoColumns();
            var rg = new TableRowGroup();
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_Servername"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(srv.TxtServername)
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_Comment"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(srv.TxtComment)
            }
            }
           );
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("Sync_Settings_PathToServer"), TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell(srv.TxtPath)
            }
            }
           );
            // Ping is shown with an " ms" suffix, so a value of 12 appears as "12 ms".
            rg.Rows.Add(new TableRow()
            {
                Cells =
            {
                GTFlowDocumentHelper.TableCell("Ping", TextAlignment.Left, FontWeights.Bold),
                GTFlowDocumentHelper.TableCell($"{srv.Ping} ms")
            }
            }
           );

            table.RowGroups.Add(rg);
            return table;
        }
    }
}
