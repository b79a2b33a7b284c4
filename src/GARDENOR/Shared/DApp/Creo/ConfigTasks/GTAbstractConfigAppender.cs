/*
 * Builds one combined Creo config file from config files found in the standard, search-mode, unit,
 * project and user folders, and records what those files contain. SearchAndAnalyze calls
 * SearchConfigFiles to fill the per-level file lists. AnalyzeCpros then turns each file without an
 * existing info model into a view model with its options, mapkeys, toolkit entries, choose keys
 * and license rules. DoWriteConfigFile later walks the same lists through WriteConfigFile and
 * AppendConfigs. As each line is appended it is re-encoded to UTF-8, commented out when it matches
 * ExcludeList, has its gardenor_choose block resolved and has its $ and % variables substituted.
 * ExcludeList is filled only by SearchExcludeFiles, and the file lists only by SearchConfigFiles.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CreoApp.DApp.Creo;
using Database.Model.Templates.System;
using Ganss.Text;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Core.DApp.Creo.ConfigTasks;
using GARDENOR.Shared.Config.Model;
using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using NLog;
using Shared;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;
using Api.Enums;
using Api.Enums.SUT;

#endregion

namespace GARDENOR.Shared.DApp.Creo.ConfigTasks {
    internal abstract class GTAbstractConfigAppender : GTGenericCreoTask {
        /// <summary>
        /// The logger is named after the GARDENOR.App type, so messages from every appender go to
        /// that logger.
        /// </summary>
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        /// <summary>
        /// Serves both as the name of the search-mode subfolder and as a marker. Any file whose
        /// upper-cased path contains it counts as a search-mode file in AppendConfigs.
        /// </summary>
        protected const string Searchmode = "PDM";
        /// <summary>
        /// Keywords matched case-insensitively against the uncommented text of each analysed file.
        /// The trailing space after "mapkey" and "search_path" limits those two to the bare option
        /// followed by a space.
        /// </summary>
        private readonly string[] _keywords = {
            "mapkey ",
            "protkdat",
            "creotkdat",
            "prodevdat",
            "toolkit_registry_file",
            "display",
            "def_layer",
            "search_path ",
            "texture_search_path"
        };
        /// <summary>
        /// Holds the trimmed, non-empty lines that do not start with '!' from every exclude.txt
        /// read by SearchExcludeFiles. Each call adds to it, and nothing in this class clears it.
        /// </summary>
        protected readonly List<string> ExcludeList = new List<string>();
        /// <summary>
        /// Readonly, so SearchConfigFiles clears it and refills it per unit folder instead of
        /// replacing it.
        /// </summary>
        private readonly List<string> _unitConfigFiles = new List<string>();
        private readonly List<string> _unitSearchmodeConfigFiles = new List<string>();
        /// <summary>
        /// Called with a bare file name; decides whether that file's dot-separated parts are
        /// harvested as tags.
        /// </summary>
        private readonly Func<string, bool> _searchTags;
        /// <summary>
        /// Called with a full path and the project's tag list; decides whether the file is taken as
        /// a config file.
        /// </summary>
        private readonly Func<string, GTTagList, bool> _whereClause;
        private List<string> _globalConfigFiles = new List<string>();
        /// <summary>
        /// Combined from the resolved user config dir and file settings in SearchAndAnalyze, and
        /// appended last by WriteConfigFile.
        /// </summary>
        private string _privateConfigFile = string.Empty;
        private List<string> _prjSearchmodeFiles = new List<string>();
        private List<string> _projectConfigFiles = new List<string>();
        private List<string> _searchmodeFiles = new List<string>();
        private List<string> _userConfigFiles = new List<string>();
        private List<string> _userSearchmodeConfigFiles = new List<string>();
        protected Dictionary<string, List<string>> Mapkeys = new Dictionary<string, List<string>>();
        /// <summary>
        /// The file WriteConfigFile appends to. DoWriteConfigFile sets it only for one write and
        /// then puts the previous value back.
        /// </summary>
        protected string TargetConfigFile;


        protected GTAbstractConfigAppender(Func<string, GTTagList, bool> whereClause, Func<string, bool> searchTags) {
            _whereClause = whereClause;
            _searchTags = searchTags;
        }

        

        /// <summary>
        /// Processes the files in list order. Each enabled file is read with its detected encoding
        /// and written to s, preceded by a '!' header line naming the file. Each of its lines is
        /// then passed through exclusion, choose and variable handling. A null list writes nothing.
        /// output must be the stream that s wraps, because a raw byte is written straight to it
        /// after each file.
        /// </summary>
        protected virtual void AppendConfigs(IReadOnlyCollection<string> fileList, GTConfigProType type,
            GTCreoApp app, Stream output, TextWriter s, IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj) {
            if (fileList == null) {
                return;
            }
            foreach (string file in fileList) {
                // The view model is looked up by config type and path. A file with no view model
                // is still appended, because only an explicit EnabledConfig of false skips it.
                var progConfigInfo = app.GetCproViewModelForConfigFile(type, file);
                if (progConfigInfo?.EnabledConfig == false) {
                    Logger.Info("Config disabled by user {0}", file);
                    continue;
                }

                if (file == null) {
                    continue;
                }

                Logger.Info("Appending {0} to {1}", file, TargetConfigFile);
                // Search-mode files are never checked against ExcludeList. For example,
                // C:\cfg\PDM\config.pro contains "PDM" and is copied unchanged apart from choose
                // and variable handling.
                bool searchmode = file.ToUpper().Contains(Searchmode);
                // The encoding is detected per file, so one target can mix UTF-8 and
                // ANSI code page sources. Both are normalised to UTF-8 before writing.
                Encoding encoding = GetFileTextFromUtf8WithoutBomOrAnsiEncoding(file);
                // StreamReader still detects a byte order mark by default, so a UTF-8 BOM at the
                // start of a source file is skipped rather than copied into the target.
                using (var sr = new StreamReader(file, encoding)) {
                    s.WriteLine("!--------------- config block: " + file + " ---------------");
                    string l;
                    // Syntax is gardenor_choose{key||whenEnabled||otherwise}. The groups are
                    // greedy, so only one choose block per line is handled as expected.
                    var choosePattern = new Regex(@"gardenor_choose\{(.*)\|\|(.*)\|\|(.*)\}");
                    while ((l = sr.ReadLine()) != null) {
                        string withComment = l;
                        // A trimmed line that starts with an exclude entry, as tested by the list
                        // overload of StartsWith, is kept but prefixed with "! ". This turns it
                        // into a comment line, the same marker the analysers skip.
                        if (!searchmode && l.Trim().StartsWith(ExcludeList)) {
                            withComment = "! " + l;
                        }
                        // Turns the line back into bytes of the detected encoding, converts those
                        // bytes to UTF-8, and decodes the result as UTF-8 for the steps below.
                        byte[] utf8L = encoding.GetBytes(withComment);
                        byte[] convSrc = Encoding.Convert(encoding, Encoding.UTF8, utf8L);
                        string utf8 = Encoding.UTF8.GetString(convSrc);
                        
                        // Only files whose view model reports choose keys are scanned. If the key
                        // is unknown to the project or not enabled, the third group is used. For
                        // example, gardenor_choose{A||yes||no} becomes "no" unless option A is
                        // enabled.
                        if (progConfigInfo?.HasChooseKeys == true && utf8.Contains("gardenor_choose")) {
                            var match = choosePattern.Match(utf8);
                            var gps = match.Groups;
                            var matched = gps[0].Value;
                            
                            // Looks the key up in the project's choose keys by exact,
                            // case-sensitive comparison with the first group.
                            var opt = prj.ProjectChooseKeys.FirstOrDefault(x => string.Equals(x.ChooseKey, gps[1].Value));
                            // Takes the second group only when a project option exists and is
                            // enabled. A missing option behaves like a disabled one.
                            var chosen = true == opt?.EnabledConfig ? gps[2].Value : gps[3].Value;
                            
                            // Replaces only the matched block text, so anything before or after it
                            // on the line stays in place.
                            if (match.Success) {
                                utf8 = utf8.Replace(matched, chosen);
                            }
                        }

                        // Variables are resolved after choose substitution, so a chosen branch may
                        // itself contain $ or % variables that are then expanded.
                        s.WriteLine(TryResolveSetting(utf8, app));
                    }
                    // Written directly to the stream after each file, so blocks from consecutive
                    // files are separated. The writer's AutoFlush keeps this byte after the text
                    // already written.
                    output.WriteByte(10);
                }
            }
        }

        /// <summary>
        /// Splits the name on '.' and drops the base part. A single remaining part must equal
        /// fileType. Otherwise the last part must equal fileType and every part before it must be
        /// an enabled tag. For example, config.cad.pro with fileType "pro" yields ["cad","pro"] and
        /// matches only when tag "cad" is enabled. A name without a dot leaves the array empty, and
        /// the index access throws; TypedSearchFunction catches that and returns false.
        /// </summary>
        protected static bool ContainsAppendix(string path, string fileType, GTTagList tagList) {
            string[] appendix = path.Split('.').Skip(1).ToArray();
            if (appendix.Length == 1 && string.Equals(appendix[0], fileType, StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
            return string.Equals(appendix[appendix.Length - 1], fileType, StringComparison.OrdinalIgnoreCase) &&
                   appendix.Take(appendix.Count() - 1).All(tagList.IsEnabled);
        }

        /// <summary>
        /// Finds all config files for the project and analyses them level by level, in this order:
        /// global, search mode, project, unit, user, and the private file. The isConfigPro flag
        /// picks the config.pro types, and the "Sup" types otherwise. With isConfigPro set, the
        /// selectable lists are then rebuilt and the app view model revalidated. prj must be a
        /// GTCreoProject, because it is cast to one.
        /// </summary>
        protected void SearchAndAnalyze([NotNull] IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            [NotNull] GTCreoApp app, GTLogStringBuilder logMessages, string projectDir, bool isConfigPro) {
                if (!GTFileUtil.DirectoryExists(projectDir)) {
                    logMessages.AppendLine("\tERROR: Project dir " + projectDir + " not found");

                    // With warnings off, only the log line records the missing folder. With
                    // warnings on, both the project and the app also get an ERR-0 warning. Either
                    // way nothing is searched.
                    if (prj.SysEnv.StandardSystemEnvs.DisplayWarnings != GTYesNo.Yes) {
                        return;
                    }
                    prj.SetError(new GTErrorObject("ERR-0", "Project dir " + projectDir + " not found", GTErrorObject.GTSeverity.Warning));
                    app.SetError(new GTErrorObject("ERR-0", "Project dir " + projectDir + " not found", GTErrorObject.GTSeverity.Warning));
                    return;
                }

                //search config.pro's
                SearchConfigFiles((GTCreoProject)prj, projectDir);

                //analyzer get pro-ev infos
                AnalyzeCpros(_globalConfigFiles, app, isConfigPro ? GTConfigProType.Global : GTConfigProType.GlobalSup, logMessages, prj);

                if (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes) {
                    SearchAndAnalyzeSearchmode(prj, app, logMessages, isConfigPro);
                }

                AnalyzeCpros(_projectConfigFiles, app, isConfigPro ? GTConfigProType.Project : GTConfigProType.ProjectSup, logMessages, prj);

                if (Globals.UseUnits()) {
                    AnalyzeCpros(_unitConfigFiles, app, isConfigPro ? GTConfigProType.Unit : GTConfigProType.UnitSup, logMessages, prj);
                }

                if (Globals.HasAdvExtLic) {
                    AnalyzeCpros(_userConfigFiles, app, isConfigPro ? GTConfigProType.UserFolder : GTConfigProType.ProjectSearchmodeSup, logMessages, prj);
                }

                // Null settings become empty strings before they are resolved. The private file is
                // analysed only for config.pro and only when the combined path names an existing
                // file.
                _privateConfigFile = GTFileUtil.PathCombine(new[] {
                    app.ResolveSetting(prj.SysEnv.UserConfigDir ?? string.Empty),
                    app.ResolveSetting(prj.SysEnv.UserConfigPro ?? string.Empty)
                });
                if (!string.IsNullOrEmpty(_privateConfigFile) && File.Exists(_privateConfigFile) &&
                    isConfigPro) {
                    AnalyzeCpros(new List<string> {_privateConfigFile}, app,
                        GTConfigProType.User, logMessages, prj);
                }

                if (isConfigPro) {
                    // The paged selectable lists are emptied and refilled, so files analysed in
                    // this run replace what was shown before.
                    var list = ((GTCreoProject)prj).Model.SelectableConfigProsPaged;
                    if (list != null)
                        foreach (var vmCol in list) {
                            vmCol?.Clear();
                        }

                    ((GTCreoProject)prj).Model?.FillPagedSelectables();
                    ((GTCreoProject)prj).Model?.AppViewModel?.ReValidate(false);
                }
                GTFileUtil.HasWriteAccessToFile(TargetConfigFile, logMessages);
        }
        

        /// <summary>
        /// Fills every file list from the "parametric" folders. Search-mode subfolders are searched
        /// only when TbxSearchMode is Yes, unit folders only when units are used, and the user
        /// folder only with the advanced license. A list whose condition is off keeps the contents
        /// it had before.
        /// </summary>
        protected void SearchConfigFiles(GTCreoProject prj, string projectDir) {
            _globalConfigFiles = SearchConfigFiles(GTAppUtil.GetStandardFolder("parametric"), prj);

            if (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes) {
                _searchmodeFiles =
                    SearchConfigFiles(
                        GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("parametric"), Searchmode),
                        prj);

                _prjSearchmodeFiles =
                    SearchConfigFiles(GTFileUtil.PathCombine(projectDir, Searchmode),
                        prj);

                if (Globals.UseUnits()) {
                    _unitSearchmodeConfigFiles.Clear();
                    // Results from all current unit folders are collected into one list, in folder
                    // order, with each folder's files sorted by name.
                    foreach (string folder in GTAppUtil.GetCurrentUnitFolders("parametric")) {
                        _unitSearchmodeConfigFiles.AddRange(SearchConfigFiles(
                            GTFileUtil.PathCombine(folder, Searchmode), prj));
                    }
                }

                if (Globals.HasAdvExtLic) {
                    _userSearchmodeConfigFiles =
                        SearchConfigFiles(
                            GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("parametric"), Searchmode),
                            prj);
                }
            }

            if (Globals.UseUnits()) {
                _unitConfigFiles.Clear();
                foreach (string folder in GTAppUtil.GetCurrentUnitFolders("parametric")) {
                    _unitConfigFiles.AddRange(SearchConfigFiles(folder, prj));
                }
            }

            if (Globals.HasAdvExtLic) {
                _userConfigFiles = SearchConfigFiles(GTAppUtil.GetCurrentUserFolder("parametric"), prj);
            }

            // The project folder is searched last, but WriteConfigFile still appends its files
            // after the global and unit blocks.
            _projectConfigFiles = SearchConfigFiles(projectDir, prj);
        }

        /// <summary>
        /// Reads exclude.txt from the standard folder and then from the project folder. In search
        /// mode it also reads the PDM subfolders, project first. Every entry found is appended to
        /// ExcludeList, which is later matched against lines that are not search-mode.
        /// </summary>
        protected void SearchExcludeFiles(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj) {
            // The project folder here comes from the project's TxtApplprojectdir setting, not from
            // the projectDir passed to SearchAndAnalyze.
            string prjDir = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");
            string stdDir = GTAppUtil.GetStandardFolder("parametric");
            ReadExcludeFile(stdDir);
            ReadExcludeFile(prjDir);

            if (prj.Prj.TbxSearchMode != GTTbxSearchMode.Yes) {
                return;
            }
            string projectSearchModeDir = GTFileUtil.PathCombine(prjDir, Searchmode);
            string standardSearchModeDir = GTFileUtil.PathCombine(stdDir, Searchmode);

            ReadExcludeFile(projectSearchModeDir);
            ReadExcludeFile(standardSearchModeDir);
        }

        

        /// <summary>
        /// Checks the path whether it equals an include pattern.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>True, if the file is searched for</returns>
        protected static bool TypedSearchFunction(string path, GTTagList tagList, string fileType) {
            // Accepts three case-insensitive name prefixes: "config", "U_<current user>_config"
            // and "C_<machine name>_config". Each also needs ContainsAppendix to accept its
            // extension and tags. For example, C_<machine name>_config.pro matches on that machine
            // only. Because only a prefix is checked, a name such as configextra.pro also passes
            // the first test.
            try {
                var name = Path.GetFileName(path);
                if (name.StartsWith("config", StringComparison.OrdinalIgnoreCase)
                    && ContainsAppendix(name, fileType, tagList)) {
                    return true;
                }
                if (name.StartsWith("U_" + GTAppUtil.GetUserName() + "_config",
                    StringComparison.OrdinalIgnoreCase)
                    && ContainsAppendix(name, fileType, tagList)) {
                    return true;
                }
                if (name.StartsWith("C_" + Environment.MachineName + "_config",
                    StringComparison.OrdinalIgnoreCase)
                    && ContainsAppendix(name, fileType, tagList)) {
                    return true;
                }
            } catch {
                return false;
            }
            return false;
        }


        /// <summary>
        /// Opens the target in append mode with no sharing and writes the blocks in a fixed order:
        /// global, search mode, unit, unit search mode, project, project search mode, user folder,
        /// user search mode, the optional no-register option, and finally the private file. With a
        /// BOM-emitting UTF-8 encoding, StreamWriter writes a BOM only when the file starts empty,
        /// as it does after DoWriteConfigFile deletes it.
        /// </summary>
        protected void WriteConfigFile(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            GTCreoApp app, bool isConfigPro) {
                FileStream streamConfig = null;
                if (TargetConfigFile == null) {
                    Logger.Info("Path not valid {0}", TargetConfigFile);
                    return;
                }

                try {
                    streamConfig = new FileStream(TargetConfigFile, FileMode.Append, FileAccess.Write,
                        FileShare.None);
                    using (var writer = new StreamWriter(streamConfig, new UTF8Encoding(true))) {
                        // Required because AppendConfigs and this method write raw bytes to
                        // streamConfig directly. Without flushing, the writer's buffered text
                        // would land after those bytes.
                        writer.AutoFlush = true;

                        writer.WriteLine("!--------------- Creo version: " + prj.Release + " ---------------");

                        AppendConfigs(_globalConfigFiles, isConfigPro ? GTConfigProType.Global : GTConfigProType.GlobalSup, app,
                            streamConfig, writer, prj);

                        if (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes) {
                            AppendConfigs(_searchmodeFiles, isConfigPro ? GTConfigProType.Searchmode : GTConfigProType.SearchmodeSup, app,
                                streamConfig, writer, prj);
                        }

                        if (Globals.UseUnits()) {
                            AppendConfigs(_unitConfigFiles, isConfigPro ? GTConfigProType.Unit : GTConfigProType.UnitSup, app,
                                streamConfig, writer, prj);

                            if (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes) {
                                AppendConfigs(_unitSearchmodeConfigFiles,
                                    isConfigPro ? GTConfigProType.UnitSearchmode : GTConfigProType.UnitSupSearchmode, app,
                                    streamConfig, writer, prj);
                            }
                        }

                        AppendConfigs(_projectConfigFiles, isConfigPro ? GTConfigProType.Project : GTConfigProType.ProjectSup, app, streamConfig,
                            writer, prj);

                        if (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes) {
                            AppendConfigs(_prjSearchmodeFiles, isConfigPro ? GTConfigProType.ProjectSearchmode : GTConfigProType.ProjectSearchmodeSup, app,
                                streamConfig, writer, prj);
                        }

                        if (Globals.HasAdvExtLic) {
                            // User-folder blocks use the UserFolder and UserSearchmode types
                            // whether or not isConfigPro is set.
                            AppendConfigs(_userConfigFiles, GTConfigProType.UserFolder, app, streamConfig,
                                writer, prj);

                            if (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes) {
                                AppendConfigs(_userSearchmodeConfigFiles, GTConfigProType.UserSearchmode, app,
                                    streamConfig, writer, prj);
                            }
                        }
                        // Only for config.pro and the NoNoregister mode, a fixed block is added
                        // that sets dm_remember_server to no.
                        if (prj.Prj.TbxSearchMode == GTTbxSearchMode.NoNoregister & isConfigPro) {
                            writer.WriteLine("!--------------- windchill no register ---------------");
                            writer.WriteLine("dm_remember_server no");
                            streamConfig.WriteByte((byte) '\n');
                        }

                        if (File.Exists(_privateConfigFile) && isConfigPro) {
                            var cProConfigInfo =
                                app.GetCproViewModelForConfigFile(GTConfigProType.User, _privateConfigFile);
                            // Checked here as well as in AppendConfigs, so a disabled private file
                            // also skips the separator byte written below.
                            if (cProConfigInfo?.EnabledConfig == false) {
                                Logger.Info("Config disabled by user {0}", _privateConfigFile);
                            }
                            else {
                                AppendConfigs(new List<string> {_privateConfigFile},
                                    GTConfigProType.User, app, streamConfig,
                                    writer, prj);

                                streamConfig.WriteByte((byte) '\n');
                            }
                        }
                    }
                } catch (Exception e) {
                    // Any failure is only logged and not rethrown, so the target may be left
                    // holding a partly written file.
                    Logger.Error(e);
                } finally {
                    // Also closes the file when the StreamWriter was never created.
                    streamConfig?.Dispose();
                }
        }

        /// <summary>
        /// Deletes any existing target first, so the result holds only this run's blocks, despite
        /// the append mode used by WriteConfigFile. The previous target path is restored
        /// afterwards.
        /// </summary>
        public void DoWriteConfigFile(string targetConfigFile,
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            GTCreoApp app, bool isConfigPro) {
            string oldPath = TargetConfigFile;
            TargetConfigFile = targetConfigFile;

            if (File.Exists(TargetConfigFile)) {
                File.Delete(TargetConfigFile);
            }
            WriteConfigFile(prj, app, isConfigPro);
            TargetConfigFile = oldPath;
        }

        /// <summary>
        /// Returns the live list objects, not copies, in the same order as the blocks written by
        /// WriteConfigFile. The private config file is not included.
        /// </summary>
        public List<List<string>> GetConfigs() {
            return new List<List<string>> {
                _globalConfigFiles,
                _searchmodeFiles,
                _unitConfigFiles,
                _unitSearchmodeConfigFiles,
                _projectConfigFiles,
                _prjSearchmodeFiles,
                _userConfigFiles,
                _userSearchmodeConfigFiles
            };
        }

        public Dictionary<string, List<string>> GetMapkeys() {
            return Mapkeys;
        }

        /// <summary>
        /// Handles only the four toolkit keywords; other matches return at once. The path is the
        /// text from the match to the next newline, trimmed, with the keyword and the following
        /// spaces removed. Each $NAME is rewritten as %NAME%, then resolved and registered with the
        /// app under the config file's path.
        /// </summary>
        private static void AddProtkDatEntry(string cpro, string cproEntry, WordMatch value, GTCreoApp app,
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, bool isActive) {
            if (value.Word != "protkdat" && value.Word != "creotkdat" && value.Word != "prodevdat" &&
                value.Word != "toolkit_registry_file") {
                return;
            }
            // With no newline after the match, IndexOf returns -1, len becomes negative, and the
            // rest of the string is used.
            int from = cproEntry.IndexOf('\n', value.Index);
            int len = from - value.Index;

            string path = (len > 0 ? cproEntry.Substring(value.Index, len) : cproEntry.Substring(value.Index))
                .Trim().Substring(value.Word.Length).Trim();
            // NAME ends before the next '\', or failing that the next '/', or failing that the
            // next '.', or else at the end of the text. For example, $TK_HOME\text\prot.dat
            // becomes %TK_HOME%\text\prot.dat. Replace converts every occurrence, so each pass
            // removes at least one '$'.
            while (path.IndexOf('$') >= 0) {
                int index = path.IndexOf('$');
                int length = path.IndexOf('\\', index) - index - 1;
                if (length <= 0) {
                    length = path.IndexOf('/', index) - index - 1;
                    if (length <= 0) {
                        length = path.IndexOf('.', index) - index - 1;
                        if (length <= 0) {
                            string value1 = path.Substring(index + 1);
                            path = path.Replace("$" + value1, "%" + value1 + "%");
                        }
                        else {
                            string value1 = path.Substring(index + 1, length);
                            path = path.Replace("$" + value1, "%" + value1 + "%");
                        }
                    }
                    else {
                        string value1 = path.Substring(index + 1, length);
                        path = path.Replace("$" + value1, "%" + value1 + "%");
                    }
                }
                else {
                    string env = path.Substring(index + 1, length);
                    path = path.Replace("$" + env, "%" + env + "%");
                }
            }

            app.TkInfoModel.AddToolkit(cpro, GTCreoApp.ResolveSutEnvSetting(path, prj), isActive);
        }

        /// <summary>
        /// An empty list only logs, and only when "gardenor:debug" is among the command arguments.
        /// </summary>
        private void AnalyzeCpros(IReadOnlyCollection<string> fileList, GTCreoApp app, GTConfigProType type,
            GTLogStringBuilder logMessages,
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj) {
                if (fileList.Count == 0) {
                    if (AppContext.CmdArgs.ContainsKey("gardenor:debug")) {
                        logMessages.AppendLine("No " + type.ToString().ToLower() + " config.pro found.");
                    }
                    return;
                }

                // Each file's stored analysis context is looked up by path in the user database
                // and handed to the analyser, which updates it after a fresh analysis.
                foreach (string cpro in fileList) {
                    GTCreoPrjAnalysis context = UserDbContext.Db.SearchAnalysisContext(cpro);

                    var fileInfo = new FileInfo(cpro);

                    AnalyzeNewOrChangedCproFile(app, prj, cpro, context, fileInfo, type);
                }
            }

        /// <summary>
        /// A missing file adds nothing, and any read error is swallowed, leaving entries from
        /// earlier files in place. For example, a line "  mapkey " is stored as "mapkey", and a
        /// line starting with "!" is dropped.
        /// </summary>
        private void ReadExcludeFile(string dir) {
                string exclude = GTFileUtil.PathCombine(dir, "exclude.txt");
                try {
                    if (File.Exists(exclude)) {
                        ExcludeList.AddRange(File.ReadAllLines(exclude).Select(x => x.Trim())
                            .Where(x => !x.IsEmpty() && !x.StartsWith('!')).ToList());
                    }
                } catch {
                    // ignored
                }
        }

        /// <summary>
        /// Each of the three settings is a list of groups separated by ',' or ';'. Each group is a
        /// list of license names separated by spaces. A group matches only when every name in it is
        /// in app.BaseLics. Auto-activation selects by default if any group matches. Read-only
        /// disables if any group matches. Required disables and deselects if no group matches.
        /// Because the required rule runs last, it overrides a default selection set by
        /// auto-activation.
        /// </summary>
        private void AnalyzeNewOrChangedBaseLic(GTCreoApp app, GTProjectOptionsCustomizationContext customizationContext) {
            if (!customizationContext.AutoActivateBaseLic.IsEmpty()) {
                string[] lics = customizationContext.AutoActivateBaseLic.Split(new[] {',', ';'},
                    StringSplitOptions.RemoveEmptyEntries);

                foreach (string licGroup in lics) {
                    string[] licNames = licGroup.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                    int count = licNames.Count(lic => app.BaseLics.Contains(lic));
                    // count > 0 rejects a group made only of spaces, which splits into zero names.
                    // For example, with BaseLics {A, C}, the group "A B" counts 1 of 2 and fails,
                    // while "C" counts 1 of 1 and matches.
                    if (count > 0 && licNames.Length == count) {
                        customizationContext.DefaultSelection = true;
                    }
                }
            }

            if (!customizationContext.IsReadOnlyBaseLic.IsEmpty()) {
                string[] lics = customizationContext.IsReadOnlyBaseLic.Split(new[] {',', ';'},
                    StringSplitOptions.RemoveEmptyEntries);

                bool result = false;
                foreach (string licGroup in lics) {
                    string[] licNames = licGroup.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                    int count = licNames.Count(lic => app.BaseLics.Contains(lic));
                    if (count > 0 && licNames.Length == count) {
                        result = true;
                        break;
                    }
                }

                if (result) {
                    customizationContext.IsDisabled = true;
                }
            }

            // For example, RequiresBaseLic "A B;C" with BaseLics {A, C} is satisfied by the group
            // "C", so the option stays enabled.
            if (!customizationContext.RequiresBaseLic.IsEmpty()) {
                string[] lics = customizationContext.RequiresBaseLic.Split(new[] {',', ';'},
                    StringSplitOptions.RemoveEmptyEntries);

                // Disable by default
                bool result = false;
                foreach (string licGroup in lics) {
                    string[] licNames = licGroup.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                    int count = licNames.Count(lic => app.BaseLics.Contains(lic));
                    if (count > 0 && licNames.Length == count) {
                        result = true;
                        break;
                    }
                }

                if (!result) {
                    customizationContext.DefaultSelection = false;
                    customizationContext.IsDisabled = true;
                }
            }
        }

        /// <summary>
        /// Returns at once when the app already has an info model for this path, file info and
        /// type, so only new or changed files are analysed. Otherwise it reads the file without
        /// blocking, parses its project options with '!' as comment marker and applies the license
        /// rules. It then creates the view model and registers choose keys, licenses and
        /// selectability. Finally it records entries and keyword findings and updates the stored
        /// context.
        /// </summary>
        private void AnalyzeNewOrChangedCproFile(GTCreoApp app, IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            string cpro, GTCreoPrjAnalysis context, FileInfo fileInfo, GTConfigProType type) {
                var inModel = app.FindInfoModel(cpro, fileInfo, type);
                if (inModel != null) {
                    return;
                }

                string[] content = GTFileUtil.ReadNonBlocking(cpro);
                GTProjectOptionsCustomizationContext customizationContext =
                    GARDENOR.Shared.DApp.Generic.ConfigTasks.GTProjectOptionsBuilderUtil.SearchForProjectOptions(content, "!", "");

                AnalyzeNewOrChangedBaseLic(app, customizationContext);
                var vm = app.AddToConfigViewModel(prj as GTCreoProject, type, cpro, customizationContext);
                
                if (customizationContext.HasChooseKeys) {
                    // Only lines containing a choose block are scanned. Each distinct key is
                    // either attached to the existing project option once, or becomes a new option
                    // that starts with this file and the context's position.
                    string contentString = string.Join("\n", content.Where(x => x.Contains("gardenor_choose")));
                    var chooseKeyPattern = new Regex(@"gardenor_choose\{(.*)\|\|(.*)\|\|(.*)\}");
                    foreach (string key in chooseKeyPattern.Matches(contentString).Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList()) {
                        GTProjectOptionsInfo prjOption = prj.ProjectChooseKeys.FirstOrDefault(x => x.ChooseKey == key);
                        if (prjOption != null) {
                            if (!prjOption.Files.Contains(vm)) {
                                prjOption.AddFile(vm);
                            }
                        }
                        else {
                            prj.ProjectChooseKeys.Add(new GTProjectOptionsInfo(prj, key, vm, customizationContext.Position));
                        }
                    }
                }
                
                if (customizationContext.HasLicenses) {
                    app.AddFeatures(prj, customizationContext.LicString, vm);
                }

                if (customizationContext.IsSelectable) {
                    ((GTCreoProject)prj).Model.AddToSelectableConfigViewModel(vm);
                }
                if (customizationContext.HasChooseKeys) {
                    ((GTCreoProject)prj).Model.AddToSelectableChooseKeys(prj.ProjectChooseKeys);
                }

                vm.AddFileContent(content);
                // AnalyzeNewOrChangedEntries returns one more than the number of lines it counted,
                // so a 10-line file gives 11 and a LineCount of 10. If it throws, i stays 1 and
                // LineCount becomes 0.
                int i = 1;
                try {
                    i = AnalyzeNewOrChangedEntries(vm, content, cpro);
                } catch (Exception e) {
                    Logger.Error(e);
                }

                vm.LineCount = i - 1;

                // Trimmed, uncommented lines joined with '\n'. Keyword indices refer to this
                // string, and AddProtkDatEntry reads the same string.
                var entry = string.Join("\n", content.Select(x => x.Trim()).Where(x => !x.StartsWith('!')));

                // The Ganss.Text extension reports each case-insensitive occurrence of any
                // keyword, with the matched word and its start index.
                foreach (var value in entry.Contains(CharComparer.OrdinalIgnoreCase, _keywords)) {
                    try {
                        // Takes the text from 7 characters after the match start up to the next
                        // space. For "mapkey $F2 @Ma..." this yields "$F2". With no later space,
                        // to is -1, l is negative and an empty string is recorded.
                        int to = entry.IndexOf(" ", value.Index + 7, StringComparison.Ordinal);
                        int l = to - value.Index - 7;
                        vm.AddFound(value.Word, l < 0 ? string.Empty : entry.Substring(value.Index + 7, l));
                        // Every keyword match is also offered as a toolkit entry, and the view
                        // model's enabled state becomes its active flag. Errors are logged per
                        // match, so one bad entry does not stop the others.
                        AddProtkDatEntry(cpro, entry, value, app, prj, vm.EnabledConfig);
                    } catch (Exception e) {
                        Logger.Error(e);
                    }
                }

                // The context now holds this file's path, size, UTC last write time as a string,
                // and its mapkey and toolkit counts.
                context.Path = cpro;
                context.Length = fileInfo.Length;
                context.Time = fileInfo.LastWriteTimeUtc.ToString();

                context.CountMapKeys = vm.MapKeyCount;
                context.CountToolKits = vm.ToolkitCount;
            }

        /// <summary>
        /// Counts lines from 1, including comment and empty lines, so entry numbers match the
        /// file's line numbers. A line starting with mapkey, ~, %, @, file or a backtick opens or
        /// continues a multi-line block. That block ends on a line ending in ';' and is stored as
        /// one "mapkey" entry at its first line. Any other line becomes one option.
        /// </summary>
        private int AnalyzeNewOrChangedEntries(GTProjectOptionsInfo model, string[] content, string cpro) {
                int i = 1;
                var sb = new StringBuilder();
                int startLine = 0;
                foreach (string strLine in content) {
                    if (strLine.Trim().StartsWith('!') || strLine.IsEmpty()) {
                        i++;
                    }
                    else {
                        if (!strLine.Trim().StartsWith("mapkey", StringComparison.OrdinalIgnoreCase) && !strLine.Trim().StartsWith("~", StringComparison.OrdinalIgnoreCase) &&
                            !strLine.Trim().StartsWith("%", StringComparison.OrdinalIgnoreCase) && !strLine.Trim().StartsWith("@", StringComparison.OrdinalIgnoreCase) &&
                            !strLine.Trim().StartsWith("file", StringComparison.OrdinalIgnoreCase) && !strLine.Trim().StartsWith("`", StringComparison.OrdinalIgnoreCase)) {
                            // Splitting with an empty separator array splits on whitespace. The
                            // option value is kept only when the line has exactly two tokens, so
                            // "a b c" records command "a" with an empty option.
                            string[] split = strLine.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                            string command = split[0];
                            string option = split.Length == 2 ? split[1] : string.Empty;
                            var newOption = new GTPtcConfigOption(i, command, option, cpro);
                            model.AddEntry(newOption);
                        }
                        else {
                            // Zero means no block is open, so only the first line of a block sets
                            // its line number.
                            startLine = startLine == 0 ? i : startLine;
                            bool firstLine = sb.Length == 0;
                            if (firstLine) {
                                sb.Append(strLine).Append("\n");
                            }

                            //mapkey ends with ';'
                            if (strLine.Trim().EndsWith(';')) {
                                // A single line ending in ';' is stored at once. Otherwise the
                                // closing line is appended before storing, so the entry holds
                                // every line of the block.
                                model.AddEntry(new GTPtcConfigOption(startLine, "mapkey",
                                    (firstLine ? sb : sb.Append(strLine).Append("\n")).ToString(), cpro));
                                startLine = 0;
                                sb = new StringBuilder();
                            }
                            else if (!firstLine) {
                                sb.Append(strLine).Append("\n");
                            }
                        }
                        // Counts every non-comment line, including lines inside mapkey blocks.
                        i++;
                    }
                }
                return i;
            }

        /// <summary>
        /// Decodes the whole file as strict UTF-8. Any invalid byte sequence throws and selects
        /// the ANSI code page instead. A UTF-8 file with a BOM also decodes and returns UTF-8.
        /// </summary>
        protected static Encoding GetFileTextFromUtf8WithoutBomOrAnsiEncoding(string inputFileName) {
            var sb = new StringBuilder();
            byte[] buffer = File.ReadAllBytes(inputFileName);

            Decoder utf8Decoder = Encoding.UTF8.GetDecoder();
            utf8Decoder.Fallback = new DecoderExceptionFallback();
            try {
                // Passing flush as true makes the count cover the whole buffer, so any invalid
                // byte, even at the end, throws here.
                var utf8Chars = new char[utf8Decoder.GetCharCount(buffer, 0, buffer.Length, true)];
                utf8Decoder.GetChars(buffer, 0, buffer.Length, utf8Chars, 0);

                Array.ForEach(utf8Chars, c => sb.Append(c));
                return Encoding.UTF8;
            } catch (DecoderFallbackException) {
                    // Falls back to the ANSI code page of the current culture, and to
                    // Encoding.Default if the provider returns none for it.
                    return CodePagesEncodingProvider.Instance.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage) ?? Encoding.Default;
            }
        }

        /// <summary>
        /// Analyses the four search-mode lists under the same unit and license conditions
        /// SearchConfigFiles uses to fill them.
        /// </summary>
        private void SearchAndAnalyzeSearchmode(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app,
            GTLogStringBuilder logMessages, bool isConfigPro) {
                AnalyzeCpros(_searchmodeFiles, app,
                    isConfigPro ? GTConfigProType.Searchmode : GTConfigProType.SearchmodeSup, logMessages, prj);

                AnalyzeCpros(_prjSearchmodeFiles, app,
                    isConfigPro ? GTConfigProType.ProjectSearchmode : GTConfigProType.ProjectSearchmodeSup, logMessages, prj);

                if (Globals.UseUnits()) {
                    AnalyzeCpros(_unitSearchmodeConfigFiles, app, isConfigPro ? GTConfigProType.UnitSearchmode : GTConfigProType.UnitSupSearchmode, logMessages, prj);
                }

                if (Globals.HasAdvExtLic) {
                    AnalyzeCpros(_userSearchmodeConfigFiles, app, isConfigPro ? GTConfigProType.UserSearchmode : GTConfigProType.ProjectSearchmodeSup, logMessages, prj);
                }
        }

        /// <summary>
        /// A missing folder or any exception yields an empty list. First, every dot-separated part
        /// after the base of each file name accepted by _searchTags is collected as a tag
        /// candidate. Known tags and the extensions "pro" and "sup" are dropped, and the rest are
        /// added to the project's tag list. The files accepted by _whereClause are then returned
        /// sorted by file name. For example, config.cad.pro adds "cad" if it is new.
        /// </summary>
        private List<string> SearchConfigFiles(string dir, IGTGenericProject p) {
            try {
                if (!Directory.Exists(dir)) {
                    return new List<string>();
                }
                GTTagList tagList = p.TagList;
                var newTags = Directory.EnumerateFiles(dir).Where(x => _searchTags(Path.GetFileName(x)) && Path.GetFileName(x).Split('.').Length > 1)
                    .SelectMany(x => x.Substring(x.LastIndexOf("\\", StringComparison.Ordinal) + 1).Split('.').Skip(1)).ToList();

                newTags.RemoveAll(tagList.Contains);
                newTags.RemoveAll(x => string.Equals(x, "pro", StringComparison.OrdinalIgnoreCase) || string.Equals(x, "sup", StringComparison.OrdinalIgnoreCase));           //remove extension

                tagList.AddRange(newTags, p);

                // The file name is the text after the last backslash, and the default string
                // comparison used for the sort is culture-sensitive.
                return Directory.EnumerateFiles(dir).Where(x => _whereClause(x, tagList))
                    .OrderBy(x => x.Substring(x.LastIndexOf("\\", StringComparison.Ordinal) + 1)).ToList();
            } catch {
                return new List<string>();
            }
        }

        /// <summary>
        /// Runs two passes over the line: first $NAME, then %NAME%. Each name is resolved through
        /// app.ResolveSetting as %NAME%, and every occurrence is replaced. A pass stops at the
        /// first unknown name, at the first name ending in _ESCAPED, or when the same position
        /// comes up twice. For example, "search_path $PROJ/parts" with PROJ set to D:\work becomes
        /// "search_path D:\work/parts".
        /// </summary>
        protected static string TryResolveSetting(string utf8L, GTCreoApp app) {
            string copylLine = utf8L;
            /*$user_varname*/
            int emergencyexit = -1;
            int startIndex = 0;
            while (copylLine.IndexOf('$', startIndex) >= 0) {
                if (emergencyexit == copylLine.IndexOf('$', startIndex)) {
                    break;
                }
                
                // Remembers the position of this '$' so that, if a replacement leaves a '$' at the
                // same place, the next iteration stops instead of looping.
                emergencyexit = copylLine.IndexOf('$', startIndex);
                // A $ name ends before the next '\'; failing that, before the next '/'; failing
                // that, it runs to the end of the line.
                int length = copylLine.IndexOf('\\', emergencyexit) - emergencyexit - 1;
                length = length <= 0 ? copylLine.IndexOf('/', emergencyexit) - emergencyexit - 1 : length;
                string extracted = length <= 0
                    ? copylLine.Substring(emergencyexit + 1)
                    : copylLine.Substring(emergencyexit + 1, length);

                // Escaped names are left in the line. CheckEnvIsSet may record their unescaped
                // value, and the $ pass ends.
                if (extracted.EndsWith("_ESCAPED", StringComparison.OrdinalIgnoreCase)) {
                    CheckEnvIsSet(extracted, app);
                    break;
                }

                string resolvedEnv = app.ResolveSetting(
                    "%" + extracted + "%");

                if (string.Equals(resolvedEnv, "%" + extracted + "%")) {
                    break;
                }
                // A name that resolves to itself would be found again. Moving the start just past
                // this '$' lets the search go on to later names.
                if (string.Equals(resolvedEnv, extracted)) {
                    startIndex = emergencyexit + 1;
                    if (startIndex > copylLine.Length) {
                        break;
                    }
                }
                else {
                    // After a real substitution the search restarts from the beginning, so
                    // variables introduced by the resolved value are expanded too.
                    startIndex = 0;
                }
                copylLine = copylLine.Replace("$" + extracted, resolvedEnv);
            }

            /*%user_varname%*/
            while (copylLine.IndexOf('%', startIndex) >= 0) {
                // startIndex and emergencyexit carry over from the $ pass, so the % search begins
                // where that pass left off.
                if (emergencyexit == copylLine.IndexOf('%', startIndex)) {
                    break;
                }

                emergencyexit = copylLine.IndexOf('%', startIndex);
                // The name runs to the next '%'. Without a closing '%', the rest of the line is
                // used.
                int length = copylLine.IndexOf('%', emergencyexit + 1) - emergencyexit - 1;
                string extracted = length <= 0
                    ? copylLine.Substring(emergencyexit + 1)
                    : copylLine.Substring(emergencyexit + 1, length);

                if (extracted.EndsWith("_ESCAPED", StringComparison.OrdinalIgnoreCase)) {
                    CheckEnvIsSet(extracted, app);
                    break;
                }

                string resolvedEnv = app.ResolveSetting(
                    "%" + extracted + "%");

                if (string.Equals(resolvedEnv, "%" + extracted + "%")) {
                    break;
                }
                if (string.Equals(resolvedEnv, extracted)) {
                    startIndex = emergencyexit + 1;
                    if (startIndex > copylLine.Length) {
                        break;
                    }
                }
                else {
                    startIndex = 0;
                }

                copylLine = copylLine.Replace("%" + extracted + "%", resolvedEnv);
            }
            return copylLine;
        }

        /// <summary>
        /// Does nothing when the escaped name itself resolves. Otherwise it strips _ESCAPED from
        /// the upper-cased name and resolves that. If the result is known, it is stored in
        /// AdditionalEnv under the original escaped name. For example, an unset TOOLS_ESCAPED with
        /// TOOLS resolving to a value adds that value under TOOLS_ESCAPED.
        /// </summary>
        private static void CheckEnvIsSet(string extracted, GTCreoApp app) {
            if (!string.Equals(
                app.ResolveSetting(
                    "%" + extracted + "%"),
                "%" + extracted + "%")) {
                return;
            }
            // The name is upper-cased before the replace, so the suffix is removed whatever its
            // original case.
            var inherited = extracted.ToUpper().Replace("_ESCAPED", "");
            string env = app.ResolveSetting("%" + inherited + "%");

            if (string.Equals(env, "%" + inherited + "%")) {
                return;
            }
            app.AdditionalEnv.Add(extracted, env);
        }
    }
}
