/*
 * Lists the files a Creo project uses and appends them as sections of a FlowDocument. The sections
 * are: prestart and start batch files, stop batch files only when the system setting
 * EnableStopBatches is Yes, then the Config.sup, Config.pro, admin and user Customization.ui,
 * dynamic Customization.ui and Config.val files. Every file gets a bold row showing its path. Only
 * the batch sections pass printFile as true, so only there are the file's lines read with
 * File.ReadAllLines and added as command-styled rows below the path.
 */
using CreoApp.DApp.Creo.Enums;
using GARDENOR.Dict;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.ValidationContext;
using Shared.Extensions;
using Shared.i18n;
using Shared.Util;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Context;

namespace CreoApp.DApp.Creo.UI.Info
{
    public static class GTPrjInfoPageUsedFiles
    {
        public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
        {
            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_Used_Files"), "a_11", false));
            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_Batch_Files"), "a_12", false));
            doc.Blocks.Add(GTFlowDocumentHelper.H3("Prestart Batch"));
            PrintBatch("prestart_", prj, doc, true);
            doc.Blocks.Add(GTFlowDocumentHelper.H3("Start Batch"));
            PrintBatch("start_", prj, doc, true);
            // Stop batches appear only when the Creo system environment has EnableStopBatches set
            // to Yes; otherwise neither the heading nor the table is added.
            if(GTContextProvider.LazyLoadContext.ValidationContext.Value.SystemEnvHandler.GetSysEnv<global::Database.Model.Templates.System.IGTCreoSystemEnvs>().EnableStopBatches == Shared.Enums.SUT.GTYesNo.Yes)
            {
                doc.Blocks.Add(GTFlowDocumentHelper.H3("Stop Batch"));
                PrintBatch("stop_", prj, doc, true);
            }

            doc.Blocks.Add(GTFlowDocumentHelper.H2("Config.sup", "a_13", false));
            PrintConfigFiles(prj.App.GetConfigFiles(GTCreoConfigType.Sup, prj), doc, false);

            doc.Blocks.Add(GTFlowDocumentHelper.H2("Config.pro", "a_14", false));
            PrintConfigFiles(prj.App.GetConfigFiles(GTCreoConfigType.Pro, prj), doc, false);

            doc.Blocks.Add(GTFlowDocumentHelper.H2("Customization.ui", "a_15", false));
            // Indexed by position: element 0 holds the paths shown as Admin Ui and element 1 those
            // shown as User Ui. Each must contain at least one entry, because its first path
            // decides whether that subsection is shown.
            var innerUiList = prj.App.GetConfigFiles(GTCreoConfigType.Ui, prj);
            // An empty first path skips the whole admin subsection, heading included, even if
            // later paths in the same list are set.
            if (!innerUiList[0][0].IsEmpty())
            {
                doc.Blocks.Add(GTFlowDocumentHelper.H3("Admin Ui"));
                var adminTable = GTFlowDocumentHelper.Table();
                var adminRowGroup = new TableRowGroup();
                PrintFiles(innerUiList[0], adminRowGroup, false);
                adminTable.RowGroups.Add(adminRowGroup);
                doc.Blocks.Add(adminTable);

            }

            // Same rule for the user list: its first path alone decides whether the User Ui
            // heading and table are added.
            if (!innerUiList[1][0].IsEmpty())
            {
                doc.Blocks.Add(GTFlowDocumentHelper.H3("User Ui"));
                var userTable = GTFlowDocumentHelper.Table();
                var userRowGroup = new TableRowGroup();
                PrintFiles(innerUiList[1], userRowGroup, false);
                userTable.RowGroups.Add(userRowGroup);
                doc.Blocks.Add(userTable);
            }

            doc.Blocks.Add(GTFlowDocumentHelper.H2("Dynamic Customization.ui", "a_21", false));
            PrintConfigFiles(prj.App.GetConfigFiles(GTCreoConfigType.DynamicUi, prj), doc, false);

            doc.Blocks.Add(GTFlowDocumentHelper.H2("Config.val", "a_16", false));
            var table = GTFlowDocumentHelper.Table();
            var rowGroup = new TableRowGroup();
            // Config.val gets only its path row, with no existence check, because printFile is
            // false; an empty path still yields one row with empty text.
            PrintFile(prj.App.GetConfigVal(prj), rowGroup, false);
            table.RowGroups.Add(rowGroup);
            doc.Blocks.Add(table);
        }

        private static void PrintBatch(string prefix, GTCreoProject prj, FlowDocument doc, bool printFile)
        {
            var table = GTFlowDocumentHelper.Table();
            var rowGroup = new TableRowGroup();

            // Fills four path collections for the given prefix from the project's parametric
            // folder, with the search flag true only when TbxSearchMode is Yes. They are printed
            // into one table in the order batch, time, user, pdm.
            prj.App.GetPreStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"), prj.Prj.TbxSearchMode == Api.Enums.SUT.GTTbxSearchMode.Yes, prefix, "parametric", out var preStartBatch ,out var preStartTime,out var preStartUser ,out var preStartPdm);
            PrintFiles(preStartBatch, rowGroup, printFile);
            PrintFiles(preStartTime, rowGroup, printFile);
            PrintFiles(preStartUser, rowGroup, printFile);
            PrintFiles(preStartPdm, rowGroup, printFile);
            
            table.RowGroups.Add(rowGroup);
            doc.Blocks.Add(table);
        }

        /**
         * Print all listed files
         */
        private static void PrintConfigFiles(IEnumerable<List<string>> files, FlowDocument doc, bool printFile)
        {
            var table = GTFlowDocumentHelper.Table();
            var rowGroup = new TableRowGroup();

            foreach (var file in files)
            {
                 PrintFiles(file, rowGroup, printFile);
            }
            
            table.RowGroups.Add(rowGroup);
            doc.Blocks.Add(table);
        }

        private static void PrintFile(string file, TableRowGroup row, bool printFile)
        {

            row.Rows.Add(new TableRow
            {
                Cells =
                {
                     GTFlowDocumentHelper.ColHeaderCell(file,fontWeight: FontWeights.Bold),
                }
            });
            // Without printFile only the path row is added; with it, the file's lines follow
            // directly beneath in the same row group.
            if (printFile)
                PrintFileEntry(file, row);
        }

        private static void PrintFileEntry(string file, TableRowGroup row)
        {
            // A missing or empty path leaves just the path row that PrintFile has already added.
            if (file.IsEmpty() || !File.Exists(file))
            {
                return;
            }

            // Reads the whole file at once, unlike the ReadNonBlocking reads used for the
            // generated config pages.
            foreach (var line in File.ReadAllLines(file))
            {
                row.Rows.Add(new TableRow
                {
                    Cells =
                {
                     GTFlowDocumentHelper.TableCellCmd(line),
                }
                });
            }
        }

        private static void PrintFiles(IEnumerable<string> files, TableRowGroup row, bool printFile)
        {
            foreach (string file in files)
            {
                PrintFile(file, row, printFile);
            }
        }
    }
}
