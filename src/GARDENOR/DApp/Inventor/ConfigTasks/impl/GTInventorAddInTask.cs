/*
 * Finds Inventor add-in descriptor files (*.addin) in the standard, PDM, unit, user and project
 * folders, reads options from their XML comments, and copies them into Inventor's per-user add-in
 * folder. OnValidate has to run first: it works out the release-specific folders and _targetDir,
 * records the add-ins already installed on the app, and rebuilds _addInProjectOptions from a fresh
 * search. OnBeforeDo then deletes the recorded per-user add-ins when the system settings ask for
 * it. OnDo repeats the file search and writes each analysed option to the target folder.
 */
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.Enums;
using GARDENOR.Shared.Logging;
using GARDENOR.ViewModel;
using Shared;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Sync;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace GARDENOR.DApp.Inventor.ConfigTasks.impl;

public class GTInventorAddInTask : GTGenericInventorTask
{
    /// <summary>
    /// Subfolder name added to the standard, project, unit and user folders; these are searched
    /// only when the project has Pdm set.
    /// </summary>
    private const string Pdm = "PDM";

    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

    /// <summary>
    /// Paths from the latest search, kept in search order. Duplicates are kept, so a file name
    /// found in two folders gives two entries.
    /// </summary>
    private readonly List<string> _addInFiles = [];

    /// <summary>
    /// Holds one option per analysed add-in file. AnalyzeAddInFile fills it and CopyAddIns reads
    /// it.
    /// </summary>
    private readonly GTGenericConfigViewModel _addInProjectOptions = new(new ObservableCollection<GTAddOnViewModel>());

    /// <summary>
    /// All-users, version-independent folder. It is only searched, never written or cleaned.
    /// </summary>
    private readonly string _allUserDirIndependent = GTFileUtil.PathCombine([
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "Inventor Addins"
    ]);

    /// <summary>
    /// Per-user, version-independent folder. It becomes the copy target when AddInLocation is
    /// Independent.
    /// </summary>
    private readonly string _userDirIndependent = GTFileUtil.PathCombine([
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", "ApplicationPlugins"
    ]);

    /// <summary>
    /// Null until OnValidate builds these from the Inventor release.
    /// </summary>
    private string _allUserDirDependent;
    private string _targetDir;
    private string _userDirDependent;

    /// <summary>
    /// Deletes the per-user add-in lists that SearchInvEnvironment stored on the app, each list
    /// controlled by its own flag. An empty list is treated like a disabled flag and only logged.
    /// The all-users lists are never deleted here.
    /// </summary>
    public override void OnBeforeDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        if (prj.SysEnv.DelAddInsIndependent == GTYesNo.Yes && app.UserAddInsIndependent.Count > 0)
        {
            foreach (var file in app.UserAddInsIndependent)
            {
                Logger.Info("Deleting {0}", file);
                GTFileUtil.Delete(file, true, false);
            }
        }
        else
        {
            Logger.Info("Skip deleting add-ins in {0}", _userDirIndependent);
        }

        if (prj.SysEnv.DelAddInsDependent == GTYesNo.Yes && app.UserAddInsDependent.Count > 0)
        {
            foreach (var file in app.UserAddInsDependent)
            {
                Logger.Info("Deleting {0}", file);
                GTFileUtil.Delete(file, true, false);
            }
        }
        else
        {
            Logger.Info("Skip deleting add-ins in {0}", _userDirDependent);
        }
    }

    public override void OnDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start copying add-ins");
        // Returns before the try block, so the closing log lines appear only when copying was
        // enabled.
        if (prj.SysEnv.CopyAddIns != GTYesNo.Yes)
        {
            Logger.Info("Copy add-ins disabled.");
            return;
        }

        try
        {
            Logger.Info("Copy add-ins enabled.");
            var projectDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor");
            // This refreshes only _addInFiles. CopyAddIns uses the options that AnalyzeAddInFile
            // built during the last OnValidate.
            SearchAddInFiles((GTInventorProject)prj, projectDir);

            CopyAddIns(prj);
        }
        finally
        {
            Logger.Info("Finished copying add-ins");
            Logger.Info("");
        }
    }

    public override void OnValidate(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        var logMessages = new GTLogStringBuilder();
        logMessages.AppendLine("**********");
        logMessages.AppendLine("\tStart calculate inventor add-ins");
        try
        {
            var release = app.GetRelease();
            // For example, release 2024 in read-only mode gives the folders ...\Autodesk\Inventor
            // Read-only Mode 2024\Addins, under both ProgramData and AppData.
            var versionDir = prj.Prj.UseReadOnlyMode == GTYesNo.Yes ? "Inventor Read-only Mode " + release : "Inventor " + release;
            _allUserDirDependent = GTFileUtil.PathCombine([
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", versionDir, "Addins"
            ]);
            _userDirDependent = GTFileUtil.PathCombine([
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", versionDir, "Addins"
            ]);

            if (prj.SysEnv.AddInLocation == GTInvAddInLocation.Independent)
            {
                logMessages.AppendLine("\tTarget of add-ins: APPDATA, version independent");
                _targetDir = _userDirIndependent;
            }
            else
            {
                logMessages.AppendLine("\tTarget of add-ins: APPDATA, version dependent");
                _targetDir = _userDirDependent;
            }

            logMessages.AppendLine("\t\tAdd-ins location " + _targetDir);
            // Makes sure the target exists, so that WriteAddInFile can later create files in it.
            if (!GTFileUtil.DirectoryExists(_targetDir))
            {
                Directory.CreateDirectory(_targetDir);
            }

            var projectDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor");
            // Pages are emptied before AnalyzeAddInFile adds selectable options again; otherwise
            // options from an earlier validation would remain. Null pages are skipped.
            foreach (var page in ((GTInventorProject)prj).Model.SelectableConfigProsPaged)
            {
                page?.Clear();
            }

            // Needs the four folders computed above; the result feeds OnBeforeDo.
            SearchInvEnvironment(app);
            SearchGardenorEnvironment(prj, app, logMessages, projectDir);
        }
        catch (Exception e)
        {
            Logger.Error(e);
            throw new GTValidationException("ERR-3", "Error during add-in file handling " + e.Message, GTErrorObject.GTSeverity.Error);
        }
        finally
        {
            logMessages.AppendLine("\tFinished calculate inventor add-ins");
            logMessages.AppendLine("**********");
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor, logMessages);
        }
    }

    /// <summary>
    /// Rebuilds _addInProjectOptions from _addInFiles. With no files the options stay empty, and
    /// the message is logged only when the gardenor:debug argument is present.
    /// </summary>
    private void AnalyzeAddInFile(GTLogStringBuilder logMessages, IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj)
    {
        _addInProjectOptions.Clear();

        if (_addInFiles.Count == 0)
        {
            if (AppContext.CmdArgs.ContainsKey("gardenor:debug"))
            {
                logMessages.AppendLine("No add-in found.");
            }

            return;
        }

        foreach (var file in _addInFiles)
        {
            var fileInfo = new FileInfo(file);
            AnalyzeNewOrChangedAddInFile(prj, file, fileInfo);
        }
    }

    /// <summary>
    /// Detects the file's encoding and reads its lines. Option markers are searched only inside
    /// &lt;!-- --&gt; comments. The whole content is attached to the option, and selectable options
    /// also go to the project's selection view model.
    /// </summary>
    private void AnalyzeNewOrChangedAddInFile(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, string file, FileInfo fileInfo)
    {
        var enc = GetFileEncoding(file);
        var lines = GTFileUtil.ReadNonBlocking(file, enc);
        var searchInfo = GTProjectOptionsBuilderUtil.SearchForProjectOptions(lines, "<!--", "-->");

        var option = _addInProjectOptions.Add(prj, new GTFileInfo(fileInfo), searchInfo);
        option.AddFileContent(lines);

        if (searchInfo.IsSelectable)
        {
            ((GTInventorProject)prj).Model.AddToSelectableConfigViewModel(option);
        }
    }

    /// <summary>
    /// Skips null entries and never overwrites: a target file that already exists is left as it is.
    /// If two options share a FileName, the first one is written and the second is skipped.
    /// </summary>
    private void CopyAddIns(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj)
    {
        foreach (var option in _addInProjectOptions.Where(x => x is not null))
        {
            prj.SendProgressDetail($"Copy {option.FileName}");

            var targetFile = GTFileUtil.PathCombine(_targetDir, option.FileName);

            if (!File.Exists(targetFile))
            {
                Logger.Info("Write {0}", targetFile);
                WriteAddInFile(targetFile, option);
            }
            else
            {
                Logger.Info("Skip copy {0} to {1}, found already a {0} in {1}", option.FileName, _targetDir);
            }
        }
    }

    /// <summary>
    /// Tries strict UTF-8 on the whole file first, so plain ASCII also returns UTF-8. Next it tries
    /// UTF-16, and last the current culture's ANSI code page, with Encoding.Default if that code
    /// page is unavailable.
    /// </summary>
    private static Encoding GetFileEncoding(string inputFileName)
    {
        var sb = new StringBuilder();
        var contents = File.ReadAllBytes(inputFileName);

        var utf8Decoder = Encoding.UTF8.GetDecoder();
        utf8Decoder.Fallback = new DecoderExceptionFallback();

        try
        {
            var txtUtf8 = new char[utf8Decoder.GetCharCount(contents, 0, contents.Length, true)];
            utf8Decoder.GetChars(contents, 0, contents.Length, txtUtf8, 0);
            Array.ForEach(txtUtf8, c => sb.Append(c));
            return Encoding.UTF8;
        }
        catch (DecoderFallbackException)
        {
            try
            {
                // UTF-16 is taken only with its byte-order mark, since strict UTF-16 decodes almost
                // any even-length single-byte text without error.
                if (contents is not ([0xFF, 0xFE, ..] or [0xFE, 0xFF, ..])) throw new DecoderFallbackException();
                var unicodeDecoder = Encoding.Unicode.GetDecoder();
                unicodeDecoder.Fallback = new DecoderExceptionFallback();
                // Odd-length input or unpaired surrogates fail UTF-16 decoding and end at
                // the ANSI code page.
                var txtUnicode = new char[unicodeDecoder.GetCharCount(contents, 0, contents.Length, true)];
                unicodeDecoder.GetChars(contents, 0, contents.Length, txtUnicode, 0);
                Array.ForEach(txtUnicode, c => sb.Append(c));
                return Encoding.Unicode;
            }
            catch (DecoderFallbackException)
            {
                // The code-pages provider returns null for a code page it does not know, hence the
                // fallback.
                return CodePagesEncodingProvider.Instance.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage) ?? Encoding.Default;
            }
        }
    }

    /// <summary>
    /// Any exception, such as a missing or unreadable folder, gives an empty list, so callers can
    /// pass folders that may not exist. Sorting uses only the part after the last backslash:
    /// B\a.addin comes before A\b.addin.
    /// </summary>
    private static List<string> SearchAddInFiles(string dir, bool onlyTopDir)
    {
        try
        {
            return Directory.EnumerateFiles(dir, "*.addin", onlyTopDir ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)
                .OrderBy(x => x[(x.LastIndexOf('\\') + 1)..])
                .ToList();
        }
        catch
        {
            return [];
        }
    }

    /// <summary>
    /// Search order: standard folder, then the PDM folders (standard, project, units, user), then
    /// unit folders, the user folder and the project folder. Each search covers the top level only.
    /// </summary>
    private void SearchAddInFiles(GTInventorProject prj, string projectDir)
    {
        _addInFiles.Clear();

        _addInFiles.AddRange(SearchAddInFiles(GTAppUtil.GetStandardFolder("inventor"), true));
        if (prj.Prj.Pdm == GTYesNo.Yes)
        {
            _addInFiles.AddRange(SearchAddInFiles(GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("inventor"), Pdm), true));
            _addInFiles.AddRange(SearchAddInFiles(GTFileUtil.PathCombine(projectDir, Pdm), true));
            if (Globals.UseUnits())
            {
                foreach (var dir in GTAppUtil.GetCurrentUnitFolders("inventor"))
                {
                    _addInFiles.AddRange(SearchAddInFiles(GTFileUtil.PathCombine(dir, Pdm), true));
                }
            }

            if (Globals.HasAdvExtLic)
            {
                _addInFiles.AddRange(SearchAddInFiles(GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("inventor"), Pdm), true));
            }
        }

        if (Globals.UseUnits())
        {
            foreach (var dir in GTAppUtil.GetCurrentUnitFolders("inventor"))
            {
                _addInFiles.AddRange(SearchAddInFiles(dir, true));
            }
        }

        if (Globals.HasAdvExtLic)
        {
            _addInFiles.AddRange(SearchAddInFiles(GTAppUtil.GetCurrentUserFolder("inventor"), true));
        }

        _addInFiles.AddRange(SearchAddInFiles(projectDir, true));
    }

    private void SearchGardenorEnvironment(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app,
        GTLogStringBuilder logMessages, string projectDir)
    {
        // When the project folder is missing, nothing is searched or analysed, so the options from
        // an earlier validation remain.
        if (GTFileUtil.DirectoryExists(projectDir))
        {
            SearchAddInFiles((GTInventorProject)prj, projectDir);
            app.GardenorAddIns = _addInFiles;
            AnalyzeAddInFile(logMessages, prj);

            ((GTInventorProject)prj).Model?.FillPagedSelectables();
            ((GTInventorProject)prj).Model?.AppViewModel.ReValidate(true);
        }
        else
        {
            logMessages.AppendLine("\tERROR: Project dir " + projectDir + " not found");
            // A missing project folder is always logged, but the warnings are set on the project
            // and app only when DisplayWarnings is Yes.
            if (prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
            {
                prj.SetError(new GTErrorObject("ERR-0", "Project dir " + projectDir + " not found", GTErrorObject.GTSeverity.Warning));
                app.SetError(new GTErrorObject("ERR-0", "Project dir " + projectDir + " not found", GTErrorObject.GTSeverity.Warning));
            }
        }
    }

    /// <summary>
    /// These searches are recursive, unlike the project searches, which cover the top level only.
    /// </summary>
    private void SearchInvEnvironment(GTInventorApp app)
    {
        app.AllUserAddInsDependent = SearchAddInFiles(_allUserDirDependent, false);
        app.AllUserAddInsIndependent = SearchAddInFiles(_allUserDirIndependent, false);
        app.UserAddInsDependent = SearchAddInFiles(_userDirDependent, false);
        app.UserAddInsIndependent = SearchAddInFiles(_userDirIndependent, false);
    }


    /// <summary>
    /// Writes a fixed XML declaration, then each source line except those containing "&lt;?xml".
    /// For selectable add-ins, any line containing &lt;LoadOnStartUp&gt; is replaced as a whole by
    /// the value from EnabledConfig: false gives &lt;LoadOnStartUp&gt;0&lt;/LoadOnStartUp&gt;. If
    /// no such line appeared before &lt;/Addin&gt;, one is inserted ahead of it.
    /// </summary>
    private static void WriteAddInFile(string targetFile, GTProjectOptionsInfo addIn)
    {
        FileStream fs = null;
        try
        {
            // Append mode is effectively a create, because CopyAddIns calls this only when the
            // target does not exist.
            fs = new FileStream(targetFile, FileMode.Append, FileAccess.Write, FileShare.None);
            using var writer = new StreamWriter(fs, new UTF8Encoding(false)) { AutoFlush = true };
            var inFile = addIn.FileInfo.FullName;
            var enc = GetFileEncoding(inFile);
            using var file = new StreamReader(inFile, enc);
            string line;
            var startUpFound = false;
            var startUp = addIn.EnabledConfig ? 1 : 0;
            var startUpLoadDef = $"<LoadOnStartUp>{startUp}</LoadOnStartUp>";
            writer.WriteLine($"<?xml version=\"1.0\" encoding=\"utf-16\" standalone=\"no\" ?>");

            while ((line = file.ReadLine()) != null)
            {
                var sourceBytes = enc.GetBytes(line);
                var utf8Bytes = Encoding.Convert(enc, Encoding.UTF8, sourceBytes);
                var utf8Line = Encoding.UTF8.GetString(utf8Bytes);

                if (!utf8Line.Contains("<?xml"))
                {
                    if (addIn.IsSelectable && utf8Line.Contains("<LoadOnStartUp>"))
                    {
                        utf8Line = startUpLoadDef;
                        startUpFound = true;
                    }

                    if (addIn.IsSelectable && utf8Line.Contains("</Addin>") && !startUpFound)
                    {
                        writer.WriteLine(startUpLoadDef);
                    }

                    writer.WriteLine(utf8Line);
                }
            }

            // AutoFlush has already pushed the writer's text to fs, so this raw newline byte ends
            // up after the last line.
            fs.WriteByte(0x0A);
        }
        catch (Exception e)
        {
            // Errors are logged and not rethrown, so CopyAddIns carries on with the next option.
            Logger.Error(e);
        }
        finally
        {
            // Covers a failure before the writer takes over the stream; otherwise the writer's
            // using has already closed it.
            fs?.Dispose();
        }
    }
}
