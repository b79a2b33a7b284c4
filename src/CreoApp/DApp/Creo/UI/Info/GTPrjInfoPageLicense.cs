/*
 * Appends the licensing section of the project information document. It adds a heading and a
 * two-column table with three rows taken from the current license server record: its active flag,
 * its server list and its comment. The active flag's text goes through translation, while the
 * server list and the comment are shown as stored.
 */
using System.Windows;
using System.Windows.Documents;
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
   public static class GTPrjInfoPageLicense
   {
      public static void Create(GTShared.GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
      {
         doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_Given_Licensing"), "a_6", false));
         var ctx = LazyLoadContext.SutDbContext.Value;

         //Table Given Licensing
         var t = GTFlowDocumentHelper.TableTwoColumns();
         var rg = new TableRowGroup();

         // This single record supplies all three rows below.
         var licServer = ctx.Db.GetCurrentLicServers();

         // The boolean becomes the text "True" or "False", and that text is used as the
         // translation key.
         rg.Rows.Add(new TableRow
         {
            Cells =
            {
               GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("LicServer_Settings_Active"), TextAlignment.Left, FontWeights.Bold),
               GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation(licServer.Active.ToString()), TextAlignment.Left),
            }
         });

         // The server list is shown as stored, without translation.
         rg.Rows.Add(new TableRow
         {
            Cells =
            {
               GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("LicServer_Settings_Server"), TextAlignment.Left, FontWeights.Bold),
               GTFlowDocumentHelper.TableCell(licServer.MainServers, TextAlignment.Left),
            }
         });

         // The comment is also shown untranslated; this is the last row before the table is added
         // to the document.
         rg.Rows.Add(new TableRow
         {
            Cells =
            {
               GTFlowDocumentHelper.TableCell(GTLangUtil.GetTranslation("LicServer_Settings_Comment"), TextAlignment.Left, FontWeights.Bold),
               GTFlowDocumentHelper.TableCell(licServer.Comment, TextAlignment.Left),
            }
         });

         t.RowGroups.Add(rg);
         doc.Blocks.Add(t);
      }
   }
}
