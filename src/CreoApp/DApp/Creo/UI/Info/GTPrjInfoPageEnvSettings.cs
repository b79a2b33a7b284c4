/*
 * Appends an appendix to the project information document listing the environment settings
 * reported by the project's application, as a two-column name/value table sorted by name. Create
 * writes the headings and the header row. StringDictionaryToDict then converts the untyped
 * StringDictionary entries into string pairs, turning null values into empty strings and logging
 * entries it cannot convert. A row that fails to build is logged at debug level and skipped
 * instead of aborting the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using NLog;
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Dict;
using System.Windows;
using System.Windows.Documents;
using Shared.i18n;
using GARDENOR.Shared.DB.Model;
using GARDENOR.Shared;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ValidationContext;
using GTShared = GARDENOR.Shared.DApp.Creo.UI;

namespace CreoApp.DApp.Creo.UI.Info
{
  /// <summary>
  /// Class for Filling Environment Settings Page in Project Summary Window
  /// </summary>
  public static class GTPrjInfoPageEnvSettings
  {
    #region Public Members

    /// <summary>
    /// Writes all environment settings of the project into the flow document
    /// </summary>
    /// <param name="model">Info view model of the project</param>
    /// <param name="prj">Active GTProject</param>
    /// <param name="doc">Flowdocument of the user control to write the data</param>
    /// <param name="hasNavigation">Flag if own navigation needs to be build</param>
    public static void Create(GTShared.GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
    {
        doc.Blocks.Add(GTFlowDocumentHelper.H1(GTLangUtil.GetTranslation("Creo_Info_Appendix"), "a_18"));

      doc.Blocks.Add(GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Creo_Info_All_Env_Variables"), "a_19", false));
       var t = GTFlowDocumentHelper.TableTwoColumns();

      var rg = new TableRowGroup();
      rg.Rows.Add(new TableRow
      {
            // header
            Cells =
            {
                           GTFlowDocumentHelper.ColHeaderCell(GTLangUtil.GetTranslation("Environment_Name"), TextAlignment.Left, FontWeights.Bold),
                           GTFlowDocumentHelper.ColHeaderCell(GTLangUtil.GetTranslation("Environment_Value"), TextAlignment.Left, FontWeights.Bold)
            }
          });

            // Fill Environment settings 
            foreach (var item in StringDictionaryToDict(prj.App.GetEnvSettings()))
            {
                // A failure on one setting is logged at debug level and that row is left out, so
                // the rest of the table still renders.
                try
                {
                    rg.Rows.Add(new TableRow
                    {
                        Cells =
                        {
                            GTFlowDocumentHelper.TableCellCmd(item.Key, TextAlignment.Left, FontWeights.Bold),
                            GTFlowDocumentHelper.TableCellCmd(item.Value, TextAlignment.Left)
                        }
                    });

                }
                catch (Exception e)
                {
                    Logger.Debug(e);
                }
            }

      // The row group is attached only after all rows, including the header, have been added.
      t.RowGroups.Add(rg);
      doc.Blocks.Add(t);
    }
    #endregion

    #region Private Members

    /// <summary>
    /// Logger named after the full type name of this class.
    /// </summary>
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTPrjInfoPageEnvSettings).ToString());

    private static IEnumerable<KeyValuePair<string, string>> StringDictionaryToDict(StringDictionary kvps)
    {
      // Capacity is preset to the source count; entries that fail below simply leave part of it
      // unused.
      var dic = new Dictionary<string, string>(kvps.Count);

      foreach (var o in kvps)
      {
        try
        {
          // StringDictionary enumerates DictionaryEntry items and stores its keys in lower case,
          // so the keys taken here arrive lower-cased.
          var de = (System.Collections.DictionaryEntry)(o);
          // A null value becomes an empty string so every row gets text.
          dic.Add(de.Key.ToString(), de.Value != null ? de.Value.ToString() : string.Empty);
        }
        catch
        {
			// Logs the key and value of the entry that could not be added; that entry is dropped
			// from the result.
			Logger.Debug("error in Env Setting '{0}' / '{1}'", ((System.Collections.DictionaryEntry)(o)).Key, ((System.Collections.DictionaryEntry)(o)).Value);
		}
      }
    // Sorted by key with the default string comparer, so "path" comes before "user". The ordering
    // is lazy and runs when Create enumerates it.
    return dic.OrderBy(x=>x.Key);
    }
        #endregion
    }
}
