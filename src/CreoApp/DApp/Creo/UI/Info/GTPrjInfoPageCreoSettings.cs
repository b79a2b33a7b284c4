/*
 * Builds a read-only WPF FlowDocument section that shows a Creo project's launch settings and the
 * system-wide rules for deleting and writing local configuration files. Create is the only entry
 * point: it appends a heading, then calls one private builder that appends a two-column table, and
 * does this three times in a fixed order. Each builder fills one TableRowGroup with label/value
 * rows and adds the finished table to the document only at the end. Values come from the project
 * object and from the Creo system environment, which each builder reads through the shared
 * validation context. Enum-typed settings are shown through their display-name attribute rather
 * than their raw value.
 */
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Dict;
using GARDENOR.Shared.DApp.Creo.UI;
using Shared.i18n;
using System.Windows;
using System.Windows.Documents;

namespace CreoApp.DApp.Creo.UI.Info
{
    using Database = global::Database;
    /// <summary>
    /// Stateless helper: every call writes straight into the FlowDocument it is given, so calling
    /// Create twice on the same document appends the whole section twice.
    /// </summary>
    public static class GTPrjInfoPageCreoSettings
    {
        /// <summary>
        /// Appends three heading/table pairs in a set order: launch settings, then deletion rules,
        /// then write rules. Each heading goes in before the call that builds its table, so the
        /// heading always sits directly above its table. The second and third arguments to H2 (an
        /// anchor-like string and a flag) are passed through unchanged. The flag is true only for
        /// the first heading.
        /// </summary>
        public static void Create(GTCreoInfoViewModel model, GTCreoProject prj, FlowDocument doc, bool hasNavigation = true)
        {
            // The heading is added before CreoSettings runs. If that builder throws while reading
            // a setting, the document keeps this heading without a table, because the table itself
            // is only appended at the builder's end.
            doc.Blocks.Add(GTFlowDocumentHelper.H2(@GTLangUtil.GetTranslation("Creo_Control_Title"), "a_7", true));
            CreoSettings(prj, doc);
            doc.Blocks.Add(GTFlowDocumentHelper.H2(@GTLangUtil.GetTranslation("Creo_Info_Delete_Local_Config"), "a_8", false));
            CreoCleanUpSettings(doc);
            doc.Blocks.Add(GTFlowDocumentHelper.H2(@GTLangUtil.GetTranslation("Creo_Info_Write_Local_Config"), "a_9", false));
            CreoWriteSettings(doc);
        }

        /// <summary>
        /// Lists, for each file location, whether the matching local config file is deleted. The
        /// values come from the Del* and DeleteConfVal flags of the Creo system environment. Rows
        /// form three groups: ColHeaderCell rows act as group titles and are followed by literal
        /// file-name rows. This method only renders the settings. Nothing here deletes a file.
        /// </summary>
        private static void CreoCleanUpSettings(FlowDocument doc)
        {
            // One table and one row group per section. Rows appear in the order they are added, so
            // the grouping below depends on that order.
            var table = GTFlowDocumentHelper.TableTwoColumns();
            var table_row_group = new TableRowGroup();

            // Every builder fetches the validation context itself, so none of them relies on
            // another having run first. GetSysEnv is then called again for each row instead of
            // being cached.
            GARDENOR.ValidationContext.GTValidationContext context = GARDENOR.Context.GTContextProvider.LazyLoadContext.ValidationContext.Value;

            // Group title row. The second header cell is given an empty string so the title row
            // still has two cells and matches the two-column layout.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.ColHeaderCell(@GTLangUtil.GetTranslation("Creo_Info_Write_Config_TxT"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.ColHeaderCell("", alignment: TextAlignment.Left),
                }
            });

            // File names in this first group are literal, untranslated labels without a trailing
            // colon. The later groups add a colon. The value cell shows the display name of the
            // flag, not its raw value.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("config.sup", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DelConfigSupInText), alignment: TextAlignment.Left),
                }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("config.pro", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DelConfigProInText), alignment: TextAlignment.Left),
                }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("customization.ui", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DelConfigUiInText), alignment: TextAlignment.Left),
                }
            });

            // Second group title. The config.pro and customization.ui names appear again below it,
            // so a reader tells the two rows apart only by the group title above them.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.ColHeaderCell(@GTLangUtil.GetTranslation("Creo_Info_Write_Config_Home"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.ColHeaderCell("", alignment: TextAlignment.Left),
                }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("config.pro:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DelConfigProInHome), alignment: TextAlignment.Left),
                }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("customization.ui:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DelConfigUiInHome), alignment: TextAlignment.Left),
                }
            });

            // Third group title. The rows under it read the *InStart flags.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.ColHeaderCell(@GTLangUtil.GetTranslation("Creo_Info_Write_Config_Start"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.ColHeaderCell("", alignment: TextAlignment.Left),
                }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("config.pro:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DelConfigProInStart), alignment: TextAlignment.Left),
                }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("customization.ui:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DelConfigUiInStart), alignment: TextAlignment.Left),
                }
            });

            // No group title is added before config.val, so in the rendered table this row appears
            // as part of the third group.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell("config.val:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().DeleteConfVal), alignment: TextAlignment.Left),
                }
            });

            // The row group is attached only after all rows are built, and the table is added to
            // the document last. An exception while building a row therefore adds nothing from
            // this table to the document.
            table.RowGroups.Add(table_row_group);
            doc.Blocks.Add(table);
        }

        /// <summary>
        /// Shows the launch environment for one project. Paths, start key, data folder and license
        /// details come from prj.Prj. The startup folder comes from prj.App. Batch, sync, plot and
        /// user-config values come from the Creo system environment. Labels are translation keys,
        /// except the environment-variable rows, which use literal names. String values are placed
        /// in the cells as they are, while enum and numeric values are converted first.
        /// </summary>
        private static void CreoSettings(GTCreoProject prj, FlowDocument doc)
        {
            var table = GTFlowDocumentHelper.TableTwoColumns();
            var table_row_group = new TableRowGroup();

            GARDENOR.ValidationContext.GTValidationContext context = GARDENOR.Context.GTContextProvider.LazyLoadContext.ValidationContext.Value;

            // Each row pairs a bold, translated label with a left-aligned value cell. The whole
            // table follows this pattern.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_Path"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.TxtProeDir, alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Information_Startcommand"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.TxtProeKey, alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Project_Startupfolder"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.App.WorkingDir, alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_Datafolder"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.TxtSutData, alignment: TextAlignment.Left),
                    }
            });

            // The language is stored as text on the project. GetCreoLang turns it into the enum,
            // and the display-name helper then renders that enum value.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_Language"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(GetCreoLang(prj)), alignment: TextAlignment.Left),
                    }
            });

            // Labels in these environment-variable rows are literal variable names with a colon,
            // not translation keys.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell("PTC_WF_ROOT:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.PtcWfRoot, alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell("PTC_WF_CACHE:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.PtcWfCache, alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell("CREO_AGENT_HOME:", alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.PtcWfRoot, alignment: TextAlignment.Left),
                    }
            });

            // The stop-batch and sync-before-start values are read from the system environment,
            // not from the project, so they are the same for every project shown.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Settings_RunStopBatch"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().EnableStopBatches), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Settings_SyncBeforeStart"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().SyncBeforeProjectStart), alignment: TextAlignment.Left),
                    }
            });

            // The trail folder falls back to the app's working directory whenever IsEmpty reports
            // the system-environment trail directory as empty. For example, with no TrailDir and a
            // WorkingDir of C:\work, the row shows C:\work; with TrailDir set to D:\trail, it
            // shows D:\trail. The startup-folder row above shows the same working directory.
            var trail_dir = Shared.Extensions.GTExtensions.IsEmpty(prj.SysEnv.TrailDir) ? prj.App.WorkingDir : prj.SysEnv.TrailDir;
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_Trailfolder"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(trail_dir, alignment: TextAlignment.Left),
                    }
            });

            // Plot config, user config.pro and user config UI are raw strings from the system
            // environment and are shown without any fallback.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_PlotConfigFolder"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().PlotConfigDir, alignment: TextAlignment.Left),
                    }
            });

            // The user folder is computed by GTAppUtil at render time rather than read from stored
            // settings. The false argument is passed through as it is.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_FolderForUserConfig"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Util.GTAppUtil.GetUserFolder(false), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Information_UserConfigs"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().UserConfigPro, alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_UserConfigUi"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().UserConfigUi, alignment: TextAlignment.Left),
                    }
            });

            // Borrow durations are numeric project fields. ToString gives their plain text form
            // under the current culture, with no unit added.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_MaxBorrowDuration"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.MaxLicBorrowDuration.ToString(), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_DefaultBorrowDuration"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.DefaultLicBorrowDuration.ToString(), alignment: TextAlignment.Left),
                    }
            });

            // The start-key sync setting is read from the project. The row after it reads its
            // related only-project-key flag from the system environment.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_SyncStartkeys"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(prj.Prj.SutSyncProekeys), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                {
                    GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_CopyProjectRelatedStartkeyOnly"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                    GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().OnlyProjectKey), alignment: TextAlignment.Left),
                }
            });

            // If no default license server is set on the project, the null-conditional and
            // coalesce operators show the literal, untranslated text "from PSF-Key". The next row
            // then shows the server taken from the PSF key, so the two rows read together.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_LicServer_Header_Details"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.Prj.PtcDefaultLicServer?.ToString() ?? "from PSF-Key", alignment: TextAlignment.Left),
                    }
            });

            // The value comes from the project's own GetLicserverFromPsf call, made each time the
            // page is built.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_LicServer_Psf_Key"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(prj.GetLicserverFromPsf(), alignment: TextAlignment.Left),
                    }
            });

            // Same attach-then-append order as the other builders, so this table lands between the
            // first and second headings.
            table.RowGroups.Add(table_row_group);
            doc.Blocks.Add(table);
        }

        /// <summary>
        /// Shows where config.pro and the UI config are written and whether each config file type
        /// is copied. All six values come from the Creo system environment and none from the
        /// project, so this table does not change between projects. Unlike the deletion table, it
        /// has no group title rows.
        /// </summary>
        private static void CreoWriteSettings(FlowDocument doc)
        {
            var table = GTFlowDocumentHelper.TableTwoColumns();
            var table_row_group = new TableRowGroup();

            GARDENOR.ValidationContext.GTValidationContext context = GARDENOR.Context.GTContextProvider.LazyLoadContext.ValidationContext.Value;

            // Both location rows render enum display names, so the text shown is whatever the
            // display attribute on each location value says.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_ConfigProLocation"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().ConfigFileLocation), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Control_ConfigUiLocation"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().UiFileLocation), alignment: TextAlignment.Left),
                    }
            });

            // The copy flags for config.pro, config.sup, UI config and config.val follow in that
            // order, each shown through its display name.
            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Info_Write_Config_Pro"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().CopyConfigPro), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Info_Write_Config_Sup"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().CopyConfigSup), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Info_Write_Config_Ui"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().CopyConfigUi), alignment: TextAlignment.Left),
                    }
            });

            table_row_group.Rows.Add(new TableRow
            {
                Cells =
                    {
                        GTFlowDocumentHelper.TableCell(@GTLangUtil.GetTranslation("Creo_Info_Write_Config_Val"), alignment: TextAlignment.Left, fontWeight: FontWeights.Bold),
                        GTFlowDocumentHelper.TableCell(Shared.Enums.GTEnumHelperUtil.GetDisplayNameAttribute(context.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().CopyConfVal), alignment: TextAlignment.Left),
                    }
            });

            // Last table in the section. Because Create calls this builder last, it ends up at the
            // bottom of the document.
            table.RowGroups.Add(table_row_group);
            doc.Blocks.Add(table);
        }

        /// <summary>
        /// Converts the project's text language id into the GTCreoLangId enum so it can be shown by
        /// its display name. Any exception during parsing maps to None.
        /// </summary>
        private static Api.Enums.SUT.GTCreoLangId GetCreoLang(GTCreoProject prj)
        {
            try
            {
                // int.Parse throws on null, non-numeric or out-of-range text, and all of these
                // reach the catch. For example, "abc" gives None. Text that does parse, such as
                // "7", is cast as it is with no check that 7 is a defined enum member.
                return (Api.Enums.SUT.GTCreoLangId)int.Parse(prj.Prj.TxtLangId);
            }
            catch
            {
                // None is the result for any text that does not parse, so the language row shows
                // None's display name instead of the page failing.
                return Api.Enums.SUT.GTCreoLangId.None;
            }
        }
    }
}
