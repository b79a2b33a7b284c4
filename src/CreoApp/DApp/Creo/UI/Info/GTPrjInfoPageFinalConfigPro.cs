/*
 * Renders the generated configuration files into a FlowDocument. Under three translated H2
 * headings it appends one table each for the Sup config files, the Pro config files and the
 * config.val file, in that order. Every file is read through GTFileUtil.ReadNonBlocking, and each
 * of its lines becomes a one-cell, command-styled row. A table therefore shows file contents back
 * to back, with no row naming the file they came from.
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

namespace CreoApp.DApp.Creo.UI.Info
{
    public static class GTPrjInfoPageFinalConfigPro
    {
        public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
        {
            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_created_config_sup"), "a_22", false));
            PrintGeneratedConfigPro(
                prj.App.GetConfigFiles(GTCreoConfigType.Sup, prj),
                doc
            );


            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_created_config_pro"), "a_20", false));
            PrintGeneratedConfigPro(
                prj.App.GetConfigFiles(GTCreoConfigType.Pro, prj),
                doc
            );


            // The heading is added before PrintGeneratedConfigVal checks the path, so when the
            // config.val path is empty or points to no file, the heading stays with no table under
            // it.
            doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_created_config_val"), "a_23", false));
            PrintGeneratedConfigVal(
                    prj.App.GetConfigVal(prj),
                    doc
                 );
        }
        private static void PrintFile(IEnumerable<string> lines, TableRowGroup row)
        {
            foreach (string line in lines)
            {

                PrintLine(line, row);
            }
        }

        private static void PrintFiles(IEnumerable<string> files, TableRowGroup row)
        {
            foreach (string file in files)
            {
                PrintFile(GTFileUtil.ReadNonBlocking(file), row);
            }
        }

        /// <summary>
        /// Puts the lines of every file in every inner list into one row group, so all files of one
        /// config type end up in a single table; an empty outer list still adds an empty table to
        /// the document.
        /// </summary>
        private static void PrintGeneratedConfigPro(IEnumerable<List<string>> files, FlowDocument doc)
        {
            var table = GTFlowDocumentHelper.Table();
            var rowGroup = new TableRowGroup();
            foreach (List<string> innerList in files)
            {
                PrintFiles(innerList, rowGroup);
            }            

            table.RowGroups.Add(rowGroup);
            doc.Blocks.Add(table);
        }

        private static void PrintGeneratedConfigVal(string file, FlowDocument doc)
        {
            // Returns without adding a table when the path is empty or no file exists there.
            if(file.IsEmpty() || !File.Exists(file))
            {
                return;
            }

            var table = GTFlowDocumentHelper.Table();
            var rowGroup = new TableRowGroup();
            PrintFile(GTFileUtil.ReadNonBlocking(file), rowGroup);

            table.RowGroups.Add(rowGroup);
            doc.Blocks.Add(table);
        }

        /// <summary>
        /// Each line becomes its own row holding a single cell built by TableCellCmd.
        /// </summary>
        private static void PrintLine(string line, TableRowGroup row)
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
}
