/*
 * Appends the additional environment variables section of the project information document: a
 * heading followed by parameter/value tables read from the database. It writes three kinds of
 * table in this order. First comes the table from GetEnvSettings called with 1, then one table for
 * each current unit that has an environment id, and last the project's own settings. The two
 * table-building CreateTable overloads each make a two-column table for one settings type. A third
 * CreateTable adds a single name/value row to a shared row group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using GARDENOR;
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Dict;
using GARDENOR.Shared;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DB.Model;
using Shared.i18n;
using GARDENOR.ValidationContext;
using static GARDENOR.Context.GTContextProvider;
using GTShared = GARDENOR.Shared.DApp.Creo.UI;

namespace CreoApp.DApp.Creo.UI.Info
{
   public static class GTPrjInfoPageAddEnvVariables
   {
      public static void Create(GTShared.GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
      {
         doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Config_Area_EnvAdd"), "a_4"));

         GTSutDatabaseContext ctx = LazyLoadContext.SutDbContext.Value;
         GTGlobals gt = LazyLoadContext.Globals.Value;

         doc.Blocks.Add(GTFlowDocumentHelper.H3("Standard"));
         // The standard settings are fetched with the literal id 1.
         doc.Blocks.Add(CreateTable(ctx.Db.GetEnvSettings(1)));

         // Units with no Unit or no environment id are filtered out, so a null IntSysEnvId never
         // reaches GetEnvSettings.
         var units = gt.CurrentUnits.Where(u => u?.Unit != null && u.Unit.IntSysEnvId != null);

         foreach (var u in units)
         {
            // Each unit gets its own heading and table. The heading text "Unit" is not translated
            // and does not name the unit.
            doc.Blocks.Add(GTFlowDocumentHelper.H3("Unit"));
            // Repeats the filter's null check, so it holds for every unit that passed the Where.
            if (u.Unit.IntSysEnvId != null)
               doc.Blocks.Add(CreateTable(ctx.Db.GetEnvSettings(u.Unit.IntSysEnvId.Value)));
         }

         doc.Blocks.Add(GTFlowDocumentHelper.H3(GTLangUtil.GetTranslation("Tooltip_Creo_Project")));
         // Project settings are looked up by the project id together with the GTCreoProject type.
         doc.Blocks.Add(CreateTable(ctx.Db.GetPrjEnvSettings(prj.Id, typeof(GTCreoProject))));

      }
      /// <summary>
      /// Overload for GTTblProjectEnvAddDto settings. Unlike the GTTblSystemEnvAddDto overload, it
      /// adds no header row.
      /// </summary>
      private static Table CreateTable(IEnumerable<GTTblProjectEnvAddDto> envSettings)
      {
         var t = GTFlowDocumentHelper.TableTwoColumns();
         var rg = new TableRowGroup();

         // Rows keep the order in which the sequence yields them. An empty sequence produces a
         // table with an empty row group.
         foreach (var s in envSettings) {
            CreateTable(s.TxtParam, s.TxtParamValue, rg);
         }

         t.RowGroups.Add(rg);
         return t;
      }

      private static Table CreateTable(IEnumerable<GTTblSystemEnvAddDto> envSettings)
      {
         var t = GTFlowDocumentHelper.TableTwoColumns();
         var rg = new TableRowGroup();

         // The header row with translated column titles is added first, so it comes before every
         // setting row.
         rg.Rows.Add(new TableRow {
            // header
            Cells =
            {
               GTFlowDocumentHelper.ColHeaderCell(GTLangUtil.GetTranslation("Environment_Name"), TextAlignment.Left, FontWeights.Bold),
               GTFlowDocumentHelper.ColHeaderCell(GTLangUtil.GetTranslation("Environment_Value"), TextAlignment.Left, FontWeights.Bold),
            }
         });

         foreach (var s in envSettings) {
            CreateTable(s.TxtParam, s.TxtParamValue, rg);
         }

         t.RowGroups.Add(rg);
         return t;
      }

      /// <summary>
      /// Despite its name, this overload builds no table. It appends one row, holding the bold
      /// parameter name and its value, to the given group.
      /// </summary>
      private static void CreateTable(string txtParam, string txtParamValue, TableRowGroup row)
      {
         row.Rows.Add(new TableRow {
            Cells = {
               GTFlowDocumentHelper.TableCellCmd(txtParam, TextAlignment.Left, FontWeights.Bold),
               GTFlowDocumentHelper.TableCellCmd(txtParamValue, TextAlignment.Left)
            }
         });
      }
   }
}
