/*
 * Appends a settings section to the end of a flow document: a translated heading, then a
 * two-column table of labels and values read from the project's settings. The first row shows the
 * search mode and is always added. The eight rows below it appear only when that mode is Yes. The
 * rows are gathered in one row group, which is attached to the table before the table goes into
 * the document.
 */
namespace CreoApp.DApp.Creo.UI.Info;

using Api.Enums.SUT;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Dict;
using GARDENOR.Shared.DApp.Creo.UI;
using Shared.Enums;
using Shared.i18n;
using System.Windows;
using System.Windows.Documents;

public static class GTPrjInfoPageWindchill {

    /// <summary>
    /// Reads prj.Prj directly, so prj and its Prj must be non-null. Each call adds a new heading
    /// and table after whatever blocks doc already holds, so calling it twice shows the section
    /// twice.
    /// </summary>
    public static void Create(
        GTCreoInfoViewModel model,
        GTCreoProject prj,
        FlowDocument doc,
        bool hasNavigation = true
    ) {
        // The heading is added before the table, so it renders above it.
        doc.Blocks.Add(
            GTFlowDocumentHelper.H2(GTLangUtil.GetTranslation("Wt_Settings_Title"))
        );

        // The table, group and rows are built separately and only attached to the document once
        // every row is in place.
        var table = GTFlowDocumentHelper.TableTwoColumns();
        var group = new TableRowGroup();
        var rows = group.Rows;

        // The search mode row is added for every mode value, so the table is never empty. It shows
        // the mode's display name attribute text rather than the raw enum name.
        rows.Add(
            new TableRow {
                Cells = {
                    GTFlowDocumentHelper.TableCell(
                        GTLangUtil.GetTranslation("Wt_Settings_UseWt"),
                        fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(
                        prj.Prj.TbxSearchMode.GetDisplayNameAttribute() )
                }
            }
        );


        // Only an exact match on Yes adds the further rows. With any other mode value, the table
        // holds just the single row above.
        if ( prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes ) {
            // String settings such as the server name and URL go into the value cell as they are,
            // with no formatting or fallback text.
            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_WtServerName"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutWcSrvName )
                    }
                }
            );

            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_WtServerUrl"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutWcSrvUrl )
                    }
                }
            );

            // Enum-valued settings are shown through their display name attribute, the same way as
            // the search mode row.
            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_WtAutoRegister"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutAutoReg.GetDisplayNameAttribute() )
                    }
                }
            );

            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_WtAutoRename"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutAutoRen.GetDisplayNameAttribute() )
                    }
                }
            );

            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_SetServerOnline"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutWcSetOnline.GetDisplayNameAttribute() )
                    }
                }
            );


            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_DefaultWorkspaceName"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutWcWs )
                    }
                }
            );

            // The context type row comes directly before the context value, so the two read as a
            // pair.
            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_WtContextType"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutWcContextType.GetDisplayNameAttribute() )
                    }
                }
            );

            rows.Add(
                new TableRow {
                    Cells = {
                        GTFlowDocumentHelper.TableCell(
                            GTLangUtil.GetTranslation("Wt_Settings_Context"),
                            fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(
                            prj.Prj.SutWcContext )
                    }
                }
            );
        }

        // The group is attached after all rows are added, and the table is then appended after the
        // heading.
        table.RowGroups.Add(group);
        doc.Blocks.Add(table);

    }


}
