/*
 * Builds one registry import file, config.sldreg in the temp folder, by concatenating the config
 * sldreg files found in the standard, PDM, unit, user and project folders. OnValidate must run
 * first because it is the only place that sets _targetConfigFile. OnValidate then collects the
 * files through SearchConfigFiles and analyzes each one, registering it with the app's config view
 * model and recording gardenor_choose keys and add-in startup entries. OnBeforeDo creates the
 * target directory and loads the exclude lists. OnDo, only when CopySldReg is Yes, collects the
 * files again, deletes the old target and writes a new one, rewriting each line on the way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using App_SolidWorks.DApp.SolidWorks.Enums;
using CreoApp.DApp.Creo;
using Database.Model.Templates.System;
using Ganss.Text;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DApp.SolidWorks;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.Logging;
using NLog;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.SolidWorks.ConfigTasks
{
    internal partial class GTSolidWorksRegAppenderTask : GTGenericSolidWorksTask
    {
        /// <summary>
        /// Name of the subfolder that is combined with the standard, project, unit and user folders
        /// to find the PDM-specific sldreg and exclude files.
        /// </summary>
        private const string Pdm = "PDM";

        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        /// <summary>
        /// Line prefixes read by ReadExcludeFile from every exclude.txt that SearchExcludeFiles
        /// visits; AppendConfigs writes any matching line as a comment.
        /// </summary>
        private readonly List<string> _excludeList = [];
        /// <summary>
        /// The two unit lists are readonly, so SearchConfigFiles clears them and then adds the
        /// files of every current unit folder instead of replacing them.
        /// </summary>
        private readonly List<string> _unitConfigFiles = [];
        private readonly List<string> _unitPdmConfigFiles = [];

        /// <summary>
        /// These lists are replaced whole on each search; when a search is skipped because PDM or
        /// the licence condition is off, the previous contents stay.
        /// </summary>
        private List<string> _globalConfigFiles = [];
        private List<string> _pdmFiles = [];
        /// <summary>
        /// Combined from the resolved user config dir and sldreg name in SearchAndAnalyze; while it
        /// is still empty, File.Exists returns false and WriteConfigFile skips it.
        /// </summary>
        private string _privateConfigFile = string.Empty;
        private List<string> _prjPdmFiles = [];
        private List<string> _projectConfigFiles = [];
        /// <summary>
        /// Assigned only in OnValidate; WriteConfigFile returns without writing while it is null.
        /// </summary>
        private string _targetConfigFile;
        private List<string> _userConfigFiles = [];
        private List<string> _userPdmConfigFiles = [];
        public override void OnBeforeDo(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj,
            GTSolidWorksApp app)
        {
            // GetDirectoryName returns null for a root path, which the second condition keeps away
            // from CreateDirectory.
            string confDir = Path.GetDirectoryName(_targetConfigFile);
            if (!GTFileUtil.DirectoryExists(confDir) &&
                confDir != null)
            {
                Directory.CreateDirectory(confDir);
            }

            // The exclude list has to be filled before OnDo, because AppendConfigs reads it for
            // every line it writes.
            SearchExcludeFiles(prj);
        }

        public override void OnDo(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj,
            GTSolidWorksApp app)
        {
            Logger.Info("{0}", new string('-', 68));
            Logger.Info("Start creating config.sldreg");

            if (prj.SysEnv.CopySldReg != GTYesNo.Yes)
            {
                Logger.Info("Skipping creating config.sldreg");
            }
            else
            {
                try
                {
                    // The files are collected again so the written file reflects the folders as
                    // they are now, not as they were at validation.
                    string projectDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "solid_works");
                    SearchConfigFiles((GTSolidWorksProject)prj, projectDir);

                    prj.SendProgressDetail("Creating config");

                    // The old file has to go because WriteConfigFile opens the target in Append
                    // mode; without the delete, the new content would follow the previous run's
                    // content.
                    if (File.Exists(_targetConfigFile))
                    {
                        Logger.Info("Delete exisiting config.sldreg");
                        GTFileUtil.Delete(_targetConfigFile, true, true);
                    }

                    Logger.Info("Writing config.sldreg");
                    WriteConfigFile(prj, app);
                }
                finally
                {
                    Logger.Info("Finished creating config.sldreg");
                    Logger.Info("");
                }
            }
        }

        public override void OnValidate(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj,
            GTSolidWorksApp app)
        {
            GTLogStringBuilder strBuilder = new GTLogStringBuilder();
            strBuilder.AppendLine("**********");
            strBuilder.AppendLine("\tStart calculate config.sldreg");
            try
            {
                strBuilder.AppendLine("\tTarget of config.sldreg: %TEMP%\\gardenor");
                // The temp folder path goes through ResolveSetting before it becomes the target,
                // so app settings placeholders in it are expanded.
                _targetConfigFile = app.ResolveSetting(GTFileUtil.PathCombine(GTAppUtil.GetTempFolder(), "config.sldreg"));

                string projectDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "solid_works");

                strBuilder.AppendLine("\t\tLocation " + _targetConfigFile);

                // The paged selectable lists are emptied before the analysis refills them, so a
                // repeated validation starts from empty lists.
                foreach (var selectableConfigList in ((GTSolidWorksProject)prj).Model.SelectableConfigProsPaged)
                {
                    selectableConfigList?.Clear();
                }

                // After the analysis adds entries, the pages are rebuilt from them and the app
                // view model is validated again.
                SearchAndAnalyze(prj, app, strBuilder, projectDir);
                ((GTSolidWorksProject)prj).Model.FillPagedSelectables();
                ((GTSolidWorksProject)prj).Model?.AppViewModel.ReValidate(false);
            }
            catch (Exception e)
            {
                // Every failure is logged and rethrown as validation error ERR-3, with the
                // original message appended.
                Logger.Error(e);
                throw new GTValidationException("ERR-3", @"Error during config file handling " + e.Message,
                    GTErrorObject.GTSeverity.Error);
            }
            finally
            {
                strBuilder.AppendLine("\tFinished calculate config.sldreg");
                strBuilder.AppendLine("**********");
                // The collected messages reach the project log even when validation failed,
                // because this runs in finally.
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.SolidWorks, strBuilder);
            }
        }

        /// <summary>
        /// Reads the add-in identifier from the line of a registry key match and registers it as a
        /// toolkit for this file. The search text is the 52-character key prefix and value.Index
        /// points at its first character. For the line
        /// "[HKEY_CURRENT_USER\SOFTWARE\SolidWorks\AddInsStartup\{X}]", Substring(52) gives "{X}]"
        /// and TrimEnd gives "{X}".
        /// </summary>
        private static void AddAddInEntry(string reg, string regEntry, WordMatch value, GTSolidWorksApp app)
        {
            // Gives the distance to the next newline; when there is none, IndexOf returns -1, the
            // result is not positive and the rest of the text is used.
            int index = regEntry.IndexOf('\n', value.Index) - value.Index;
            string regLine = index > 0 ? regEntry.Substring(value.Index, index) : regEntry.Substring(value.Index);
            // A line shorter than the prefix makes Substring throw; the caller's catch logs it and
            // moves on to the next match.
            string path = regLine.Trim().Substring(52).TrimEnd(']').Trim();
            app.AddInInfoModel.AddToolkit(reg, path, true);
        }

        private void AnalyzeConfigFile(IReadOnlyCollection<string> fileList, GTSolidWorksApp app,
            GTConfigProType type,
            GTLogStringBuilder logMessages,
            IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj)
        {
            // An empty list is only reported when the gardenor:debug command argument is present.
            if (fileList.Count == 0)
            {
                if (AppContext.CmdArgs.ContainsKey("gardenor:debug"))
                {
                    logMessages.AppendLine("No " + type.ToString().ToLower() + " config.sldreg found.");
                }
                return;
            }

            foreach (string reg in fileList)
            {
                var fileInfo = new FileInfo(reg);
                AnalyzeNewOrChangedSldregFile(app, prj, reg, fileInfo, type);
            }
        }

        private static void AnalyzeNewOrChangedSldregFile(GTSolidWorksApp app,
            IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj,
            string reg, FileInfo fileInfo, GTConfigProType type)
        {
            // FindInfoModel receives the path, its FileInfo and the type; a non-null result ends
            // the analysis, so only files it does not match are parsed and registered.
            if (app.FindInfoModel(reg, fileInfo, type) != null)
            {
                return;
            }

            string[] linesRaw = GTFileUtil.ReadNonBlocking(reg, null);
            // Scans the raw lines for project option markers, with ";" as the comment prefix.
            GTProjectOptionsCustomizationContext ctx =
                GTProjectOptionsBuilderUtil.SearchForProjectOptions(linesRaw, ";", "");
            // The result can be null, which is why every later use of projectOptions is
            // null-conditional.
            GTProjectOptionsInfo projectOptions = app.AddToConfigViewModel(prj, type, reg, ctx);
            projectOptions?.AddFileContent(linesRaw);

            if (ctx.HasChooseKeys)
            {
                // Only lines containing the token are joined, with newlines between them, so the
                // greedy groups of the regex cannot run across lines.
                string allLinesWithKeyWord = string.Join("\n", linesRaw.Where((string x) => x.Contains("gardenor_choose")));

                // Takes group 1, the key, of each match, with duplicate keys removed.
                foreach (string key in GardenorChooseRegex().Matches(allLinesWithKeyWord).Cast<Match>()
                                 .Select(m => m.Groups[1].Value).Distinct().ToList())
                {
                    // A key already known to the project gets this file added once; an unknown key
                    // creates a new entry at the position the scan reported.
                    GTProjectOptionsInfo? chooseKeyInfo = prj
                        .ProjectChooseKeys.FirstOrDefault((GTProjectOptionsInfo x) => x.ChooseKey == key);
                    if (chooseKeyInfo != null)
                    {
                        if (!chooseKeyInfo.Files.Contains(projectOptions))
                        {
                            chooseKeyInfo.AddFile(projectOptions);
                        }
                    }
                    else
                    {
                        prj.ProjectChooseKeys.Add(new GTProjectOptionsInfo(prj, key, projectOptions, ctx.Position));
                    }
                }
            }

            // The file is read again, with every line trimmed and comment lines starting with ";"
            // dropped, and joined with newlines so AddAddInEntry can cut each match at the end of
            // its line.
            var sldreg2 = string.Join("\n",
                File.ReadAllLines(reg).Select((string x) => x.Trim()).Where((string x) => !x.StartsWith(';')));

            // Finds each case-insensitive occurrence of the add-in startup key prefix; a failure
            // on one match is logged and does not stop the others.
            foreach (WordMatch match in sldreg2.Contains(CharComparer.OrdinalIgnoreCase, "HKEY_CURRENT_USER\\SOFTWARE\\SolidWorks\\AddInsStartup\\"))
            {
                try
                {
                    projectOptions?.AddFound();
                    AddAddInEntry(reg, sldreg2, match, app);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            // Only files the scan marked as selectable are offered in the selectable config view.
            if (ctx.IsSelectable)
            {
                ((GTSolidWorksProject)prj).Model.AddToSelectableConfigViewModel(projectOptions);
            }

            if (ctx.HasChooseKeys)
            {
                ((GTSolidWorksProject)prj).Model.AddToSelectableChooseKeys(prj.ProjectChooseKeys);
            }
        }

        /// <summary>
        /// Copies every listed file into the open writer, skipping null names and files the user
        /// disabled. Each copied line goes through the exclude, version, choose-key and setting
        /// rewrites, in that order. A null list writes nothing.
        /// </summary>
        private void AppendConfigs(IReadOnlyCollection<string> fileList, GTConfigProType type, GTSolidWorksApp app,
            Stream output, StreamWriter s, IGTGenericProject prj)
        {
            if (fileList == null)
            {
                return;
            }

            foreach (string creoRegFile in fileList)
            {
                if (creoRegFile == null)
                {
                    continue;
                }
                GTProjectOptionsInfo? projectOptions = app.GetCproViewModelForConfigFile(type, creoRegFile);
                // Only an explicit false disables a file; a file without a view model entry is
                // appended.
                if (projectOptions?.EnabledConfig == false)
                {
                    Logger.Info("Config disabled by user {0}", creoRegFile);
                }
                else
                {
                    Logger.Info("Appending {0} to {1}", creoRegFile, _targetConfigFile);
                    // Each file's encoding is detected on its own, so UTF-8 and ANSI sources can
                    // be mixed.
                    Encoding reader = GetFileTextFromUtf8WithoutBomOrAnsiEncoding(creoRegFile);
                    using var sr = new StreamReader(creoRegFile, reader);
                    // A comment header naming the source file precedes its lines in the output.
                    s.WriteLine("; --------------- " + creoRegFile + " ---------------");
                    string utf8L;
                    var pattern =
                            @"gardenor_choose\{(.*)\|\|(.*)\|\|(.*)\}"; // {Key}||{a value if true}||{a value if false}; 

                    while ((utf8L = sr.ReadLine()) != null)
                    {

                        string path2 = utf8L;
                        // Lines that pass the StartsWith check against the exclude list are kept,
                        // but prefixed with "; " so they become comments in the output.
                        if (utf8L.Trim().StartsWith(_excludeList))
                        {
                            path2 = "; " + utf8L;
                        }

                        // The line is encoded with the source encoding, converted to UTF-8 bytes
                        // and decoded again as UTF-8.
                        byte[] ansi = reader.GetBytes(path2);
                        byte[] utf = Encoding.Convert(reader, Encoding.UTF8, ansi);
                        string outputFile = Encoding.UTF8.GetString(utf);

                        //replace \SOLIDWORKS 2022 with \SOLIDWORKS 2023
                        if (outputFile.Contains(@"\SOLIDWORKS "))
                        {
                            string prjRelease = app.GetRelease();
                            //1. any *SOLIDWORKS 2019 (oder 2022) path in the line
                            string temp = outputFile;
                            // temp holds the line before any replacement, so the filter checks the
                            // original text. Every version display name that does not contain the
                            // current release and appears in the line is replaced by "SOLIDWORKS "
                            // plus the release.
                            foreach (var version in Enum.GetValues(typeof(GTSolidWorksVersion))
                                                        .Cast<GTSolidWorksVersion>()
                                                        .Select(x => GTEnumHelperUtil.GetDisplayNameAttribute(x))
                                                        .Where(version => !version.Contains(prjRelease) &&
                                                                          temp.Contains(version)))
                            {
                                outputFile = outputFile.Replace(version, @"SOLIDWORKS " + prjRelease);
                            }
                        }
                        if (projectOptions?.HasChooseKeys == true &&
                            Regex.IsMatch(outputFile, pattern))
                        {
                            // Only the first gardenor_choose token in a line is resolved. Group 1
                            // is the key, group 2 the value used when the key is enabled, group 3
                            // the value used otherwise. An unknown key counts as disabled.
                            GroupCollection gardenor_choose = Regex.Match(outputFile, pattern).Groups;
                            string replaceToken = gardenor_choose[0].Value;
                            // A key whose EnabledConfig is null counts as disabled. For example,
                            // with key Net enabled, "x=gardenor_choose{Net||A||B}" becomes "x=A".
                            bool isActive = prj.ProjectChooseKeys.FirstOrDefault(
                                (x) => string.Equals(x.ChooseKey, gardenor_choose[1].Value))?.EnabledConfig ?? false;
                            string validToken = isActive ? gardenor_choose[2].Value : gardenor_choose[3].Value;
                            outputFile = outputFile.Replace(replaceToken, validToken);
                        }

                        // Settings are resolved last, so the rewrites above act on the unresolved
                        // text.
                        s.WriteLine(TryResolveSetting(outputFile, app));
                    }

                    // A raw newline byte goes straight to the stream after each file; AutoFlush on
                    // the writer makes sure the file's text is already in the stream before this
                    // byte.
                    output.WriteByte(10);
                }
            }
        }

        /// <summary>
        /// Checks the dot-separated parts after the name's first part: the last one must equal
        /// fileType, and every one before it must be an enabled tag. "config.sldreg" matches
        /// directly, and "config.cad.sldreg" matches only if tag cad is enabled. For a name with no
        /// dot the array is empty and strArray[^1] throws.
        /// </summary>
        private static bool ContainsAppendix(string path, string fileType, GTTagList tagList)
        {
            string[] strArray = [.. path.Split('.').Skip(1)];
            //fileType muss letztes Element sein
            if (strArray.Length == 1 && strArray[0].Equals(fileType, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            //fileType muss letztes Element sein
            return strArray[^1].Equals(fileType, StringComparison.OrdinalIgnoreCase) &&
                   strArray.Take(strArray.Length - 1).All((string x) => tagList.IsEnabled(x));
        }

        /// <summary>
        /// Decodes the whole file as strict UTF-8 and returns UTF-8 when no invalid byte sequence
        /// is found. Otherwise it returns the ANSI code page of the current culture, or
        /// Encoding.Default if the provider has none.
        /// </summary>
        private static Encoding GetFileTextFromUtf8WithoutBomOrAnsiEncoding(string inputFileName)
        {
            var sb = new StringBuilder();
            byte[] inBuffer = File.ReadAllBytes(inputFileName);

            Decoder utf8Decoder = Encoding.UTF8.GetDecoder();
            // The exception fallback turns invalid bytes into DecoderFallbackException instead of
            // silent replacement characters, and that exception drives the choice of encoding.
            utf8Decoder.Fallback = new DecoderExceptionFallback();
            try
            {
                var charBuffer = new char[utf8Decoder.GetCharCount(inBuffer, 0, inBuffer.Length, true)];
                utf8Decoder.GetChars(inBuffer, 0, inBuffer.Length, charBuffer, 0);
                Array.ForEach(charBuffer, (char c) => sb.Append(c));
                return Encoding.UTF8;
            }
            catch (DecoderFallbackException)
            {
                //Not UTF8, we asume its Ansi
                return CodePagesEncodingProvider.Instance.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage) ?? Encoding.Default;
            }
        }

        /// <summary>
        /// The same token pattern as in AppendConfigs; the (.*) groups are greedy and '.' does not
        /// match a newline.
        /// </summary>
        [GeneratedRegex("gardenor_choose\\{(.*)\\|\\|(.*)\\|\\|(.*)\\}")]
        private static partial Regex GardenorChooseRegex();

        /// <summary>
        /// Adds the trimmed lines of dir's exclude.txt to _excludeList, ignoring blank lines and
        /// lines starting with "!". A missing or unreadable file leaves the list as it was.
        /// </summary>
        private void ReadExcludeFile(string dir)
        {
            string text = GTFileUtil.PathCombine(dir, "exclude.txt");
            try
            {
                if (File.Exists(text))
                {
                    _excludeList.AddRange(File.ReadAllLines(text).Select((string x) => x.Trim())
                        .Where((string x) => !x.IsEmpty() && !x.StartsWith('!')).ToList());
                }
            }
            catch
            {
                //surpress all errors
            }
        }

        /// <summary>
        /// Collects the file lists and analyzes them in this order: global, the PDM lists, project,
        /// unit, user folder and the private file. The PDM, unit and user lists are analyzed only
        /// under the same conditions that fill them. When the project folder is missing, nothing is
        /// analyzed and only a warning is recorded.
        /// </summary>
        private void SearchAndAnalyze(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj,
            GTSolidWorksApp app, GTLogStringBuilder logMessages, string projectDir)
        {
            if (GTFileUtil.DirectoryExists(projectDir))
            {
                SearchConfigFiles((GTSolidWorksProject)prj, projectDir);
                AnalyzeConfigFile(_globalConfigFiles, app, GTConfigProType.Global, logMessages, prj);
                if (prj.Prj.Pdm == GTYesNo.Yes)
                {
                    AnalyzeConfigFile(_pdmFiles, app, GTConfigProType.Searchmode, logMessages, prj);
                    AnalyzeConfigFile(_prjPdmFiles, app, GTConfigProType.ProjectSearchmode, logMessages, prj);
                    if (Globals.UseUnits())
                    {
                        AnalyzeConfigFile(_unitPdmConfigFiles, app, GTConfigProType.UnitSearchmode, logMessages, prj);
                    }

                    if (Globals.HasAdvExtLic)
                    {
                        AnalyzeConfigFile(_userPdmConfigFiles, app, GTConfigProType.UserSearchmode, logMessages, prj);
                    }
                }

                AnalyzeConfigFile(_projectConfigFiles, app, GTConfigProType.Project, logMessages, prj);
                if (Globals.UseUnits())
                {
                    AnalyzeConfigFile(_unitConfigFiles, app, GTConfigProType.Unit, logMessages, prj);
                }

                if (Globals.HasAdvExtLic)
                {
                    AnalyzeConfigFile(_userConfigFiles, app, GTConfigProType.UserFolder, logMessages, prj);
                }

                // Null settings become empty strings before they are resolved and combined.
                _privateConfigFile = GTFileUtil.PathCombine(app.ResolveSetting(prj.SysEnv.UserConfigDir ?? String.Empty),
                                                            app.ResolveSetting(prj.SysEnv.UserConfigSldreg ?? String.Empty));
                if (!_privateConfigFile.IsEmpty() &&
                    File.Exists(_privateConfigFile))
                {
                    AnalyzeConfigFile([_privateConfigFile], app, GTConfigProType.User, logMessages, prj);
                }
            }
            else
            {
                logMessages.AppendLine("\tERROR: Project dir " + projectDir + " not found");
                // Whatever DisplayWarnings is set to, the missing folder is logged above; the
                // project and the app get a warning only when it is Yes.
                if (prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
                {
                    prj.SetError(new GTErrorObject("ERR-0", "Project dir " + projectDir + " not found",
                        GTErrorObject.GTSeverity.Warning));
                    app.SetError(new GTErrorObject("ERR-0", "Project dir " + projectDir + " not found",
                        GTErrorObject.GTSeverity.Warning));
                }
            }

            // The returned value is discarded; only the messages the check adds to logMessages are
            // kept.
            _ = GTFileUtil.HasWriteAccessToFile(_targetConfigFile, logMessages);
        }

        /// <summary>
        /// Fills the per-source file lists from the standard, PDM, unit, user and project folders.
        /// Unit lists collect the files of every current unit folder, in folder order, one after
        /// another.
        /// </summary>
        private void SearchConfigFiles(GTSolidWorksProject prj, string projectDir)
        {
            _globalConfigFiles = SearchConfigFiles(GTAppUtil.GetStandardFolder("solid_works"), prj);

            if (prj.Prj.Pdm == GTYesNo.Yes)
            {
                _pdmFiles = SearchConfigFiles(GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("solid_works"), Pdm),
                    prj);
                _prjPdmFiles = SearchConfigFiles(GTFileUtil.PathCombine(projectDir, Pdm), prj);
                if (Globals.UseUnits())
                {
                    _unitPdmConfigFiles.Clear();
                    foreach (string unitFolder in GTAppUtil.GetCurrentUnitFolders("solid_works"))
                    {
                        _unitPdmConfigFiles.AddRange(SearchConfigFiles(GTFileUtil.PathCombine(unitFolder, Pdm), prj));
                    }
                }

                if (Globals.HasAdvExtLic)
                {
                    _userPdmConfigFiles =
                        SearchConfigFiles(GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("solid_works"), Pdm),
                            prj);
                }
            }

            if (Globals.UseUnits())
            {
                _unitConfigFiles.Clear();
                foreach (string unitFolder2 in GTAppUtil.GetCurrentUnitFolders("solid_works"))
                {
                    _unitConfigFiles.AddRange(SearchConfigFiles(unitFolder2, prj));
                }
            }

            if (Globals.HasAdvExtLic)
            {
                _userConfigFiles = SearchConfigFiles(GTAppUtil.GetCurrentUserFolder("solid_works"), prj);
            }
            _projectConfigFiles = SearchConfigFiles(projectDir, prj);
        }

        /// <summary>
        /// Works in two passes over dir. First, every config_*.sldreg name adds its dot-separated
        /// parts after the first to the project's tag list, except tags already present and
        /// "sldreg"; for example "config_base.pdm.sldreg" adds pdm if it is new. Then the files
        /// accepted by SearchFunction are returned, ordered by file name.
        /// </summary>
        private new static List<string> SearchConfigFiles(string dir, IGTGenericProject p)
        {
            try
            {
                GTTagList tagList = p.TagList;
                List<string> list = [.. Directory.EnumerateFiles(dir).Where(x =>
                                                                                SearchTagFunction(
                                                                                    Path.GetFileName(x)) &&
                                                                                Path.GetFileName(x).Split('.').Length > 1).SelectMany(x =>
                                                                                                                                          x[(x.LastIndexOf('\\') + 1)..].Split(
                                                                                                                                              '.').Skip(1))];
                list.RemoveAll(tagList.Contains);
                list.RemoveAll(x => string.Equals(x, "sldreg", StringComparison.OrdinalIgnoreCase));
                tagList.AddRange(list, p);
                return [.. Directory.EnumerateFiles(dir).Where(x => SearchFunction(x, tagList)).OrderBy(x => x[(x.LastIndexOf('\\') + 1)..])];
            }
            catch
            {
                // Any exception, including a missing directory, gives an empty list.
                return [];
            }
        }

        /// <summary>
        /// Reads exclude.txt from the standard and project folders and, for PDM projects, from both
        /// PDM subfolders, all into the one shared list.
        /// </summary>
        private void SearchExcludeFiles(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj)
        {
            string prjDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "solid_works");
            string stdDir = GTAppUtil.GetStandardFolder("solid_works");
            ReadExcludeFile(stdDir);
            ReadExcludeFile(prjDir);
            if (prj.Prj.Pdm != GTYesNo.Yes)
            {
                return;
            }

            string prjPdmDir = GTFileUtil.PathCombine(prjDir, Pdm);
            string stdPdmDir = GTFileUtil.PathCombine(stdDir, Pdm);
            ReadExcludeFile(prjPdmDir);
            ReadExcludeFile(stdPdmDir);
        }

        private new static bool SearchFunction(string x, GTTagList tagList)
        {
            return TypedSearchFunction(x, tagList, "sldreg");
        }

        /// <summary>
        /// Case-sensitive test for a file name starting with config_ and ending with .sldreg; only
        /// such files contribute tags.
        /// </summary>
        private new static bool SearchTagFunction(string x)
        {
            return x[(x.LastIndexOf('\\') + 1)..].StartsWith("config_") && x.EndsWith("." + "sldreg");
        }

        /// <summary>
        /// Lines starting with "[" are section headers and are only resolved. Other lines are
        /// resolved, then double backslashes are collapsed and every backslash is doubled, so a
        /// value ends with exactly doubled backslashes. For example, C:\\a\b becomes C:\a\b and
        /// then C:\\a\\b.
        /// </summary>
        private static string TryResolveSetting(string utf8L, GTSolidWorksApp app)
        {
            return utf8L.StartsWith('[')
                ? app.ResolveSetting(utf8L)
                : app.ResolveSetting(utf8L).Replace(@"\\", @"\").Replace(@"\", @"\\");
        }

        /// <summary>
        /// Accepts three case-insensitive name prefixes: plain config, U_ with the current user
        /// name, and C_ with the machine name. Each also needs ContainsAppendix to hold. Any
        /// exception, such as ContainsAppendix on a name without a dot, counts as no match.
        /// </summary>
        private static new bool TypedSearchFunction(string path, GTTagList tagList, string fileType)
        {
            try
            {
                string fileName = Path.GetFileName(path);
                if (fileName.StartsWith("config", StringComparison.OrdinalIgnoreCase) && ContainsAppendix(fileName, fileType, tagList))
                {
                    return true;
                }

                if (fileName.StartsWith("U_" + GTAppUtil.GetUserName() + "_config", StringComparison.OrdinalIgnoreCase) && ContainsAppendix(fileName, fileType, tagList))
                {
                    return true;
                }

                if (fileName.StartsWith("C_" + Environment.MachineName + "_config", StringComparison.OrdinalIgnoreCase))
                {
                    return ContainsAppendix(fileName, fileType, tagList);
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the registry header and then the sources in this order: global, PDM, units, unit
        /// PDM, project, project PDM, user folder, user PDM and the private file. Because regedit
        /// imports in file order, a value set in a later file overrides the same value from an
        /// earlier one.
        /// </summary>
        private void WriteConfigFile(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj,
            GTSolidWorksApp app)
        {
            FileStream? output = null;
            if (_targetConfigFile == null)
            {
                Logger.Info("Path not valid {0}", _targetConfigFile);
                return;
            }

            try
            {
                // FileShare.None keeps other processes from opening the target while it is
                // written.
                output = new FileStream(_targetConfigFile, FileMode.Append, FileAccess.Write, FileShare.None);
                // UTF8Encoding(false) writes UTF-8 without a byte order mark.
                using var s = new StreamWriter(output, new UTF8Encoding(false)) { AutoFlush = true };
                s.WriteLine("Windows Registry Editor Version 5.00");
                AppendConfigs(_globalConfigFiles, GTConfigProType.Global, app, output, s, prj);
                if (prj.Prj.Pdm == GTYesNo.Yes)
                {
                    AppendConfigs(_pdmFiles, GTConfigProType.Searchmode, app, output, s, prj);
                }

                if (Globals.UseUnits())
                {
                    AppendConfigs(_unitConfigFiles, GTConfigProType.Unit, app, output, s, prj);
                    if (prj.Prj.Pdm == GTYesNo.Yes)
                    {
                        AppendConfigs(_unitPdmConfigFiles, GTConfigProType.UnitSearchmode, app, output, s, prj);
                    }
                }

                AppendConfigs(_projectConfigFiles, GTConfigProType.Project, app, output, s, prj);
                if (prj.Prj.Pdm == GTYesNo.Yes)
                {
                    AppendConfigs(_prjPdmFiles, GTConfigProType.ProjectSearchmode, app, output, s, prj);
                }

                if (Globals.HasAdvExtLic)
                {
                    AppendConfigs(_userConfigFiles, GTConfigProType.UserFolder, app, output, s, prj);
                    if (prj.Prj.Pdm == GTYesNo.Yes)
                    {
                        AppendConfigs(_userPdmConfigFiles, GTConfigProType.UserSearchmode, app, output, s, prj);
                    }
                }

                // The private user file comes last, so its values take precedence on import; an
                // extra newline follows it.
                if (File.Exists(_privateConfigFile))
                {
                    AppendConfigs([_privateConfigFile], GTConfigProType.User, app, output, s, prj);
                    output.WriteByte(10);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so OnDo still reports that it finished.
                Logger.Error(ex);
            }
            finally
            {
                // Disposes the stream even if the writer was never created.
                output?.Dispose();
            }
        }
    }
}
