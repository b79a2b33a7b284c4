/*
 * Merges Inventor XML configuration fragments into the single file at TargetConfigFile, building
 * either UserApplicationOptions.xml or InventorCustomization.xml. SearchConfigFiles fills one file
 * list per source folder (standard, PDM, unit, project, user), using tags read from file names and
 * the two predicates given to the constructor. SearchAndAnalyze runs that search, registers each
 * file with the app's view models and sets the private user file that WriteConfigFile appends
 * last. AppendConfigs later asks the app for a model per file to honour its enabled flag and its
 * choose keys. BeforeCopy must run before DoCopy so the exclude prefixes are loaded, and DoCopy
 * writes the merged file only when none exists yet.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CreoApp.DApp.Creo;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.Util;
using NLog;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.Inventor
{
  internal abstract partial class GTAbstractInvConfigAppenderTask : GTGenericInventorTask
  {
    protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// Name of the subfolder holding the PDM variant of each source folder; it is only searched
    /// when the project's Pdm setting is Yes.
    /// </summary>
    private const string Pdm = "PDM";
    /// <summary>
    /// Prefixes read from each exclude.txt; ReadExcludeFile only appends to this list, so each
    /// BeforeCopy call adds the same entries again.
    /// </summary>
    private readonly List<string> _excludeList = new List<string>();
    /// <summary>
    /// Gets a bare file name and decides whether its dot-separated parts count as tags.
    /// </summary>
    private readonly System.Func<string, bool> _searchTags;
    private readonly List<string> _unitConfigFiles = new List<string>();
    private readonly List<string> _unitPdmConfigFiles = new List<string>();
    /// <summary>
    /// Gets a full path and the project tag list and decides whether that file is merged.
    /// </summary>
    private readonly System.Func<string, GTTagList, bool> _whereClause;
    /// <summary>
    /// These lists are replaced on each search, while the two unit lists above are cleared and
    /// refilled in place.
    /// </summary>
    private List<string> _globalConfigFiles = new List<string>();
    private List<string> _pdmFiles = new List<string>();
    /// <summary>
    /// Set only by SearchAndAnalyze; while it is empty, the File.Exists check in WriteConfigFile
    /// keeps it out of the merge.
    /// </summary>
    private string _privateConfigFile = string.Empty;
    private List<string> _prjPdmFiles = new List<string>();
    private List<string> _projectConfigFiles = new List<string>();
    private List<string> _userConfigFiles = new List<string>();
    private List<string> _userPdmConfigFiles = new List<string>();
    /// <summary>
    /// Path of the merged file; BeforeCopy, DoCopy and WriteConfigFile all read it, so it must be
    /// set before they run.
    /// </summary>
    protected string TargetConfigFile;

    protected GTAbstractInvConfigAppenderTask(
      System.Func<string, GTTagList, bool> whereClause,
      System.Func<string, bool> searchTags)
    {
      this._searchTags = searchTags;
      this._whereClause = whereClause;
    }

    /// <summary>
    /// Creates the target's folder only when copying is on, but loads the exclude prefixes either
    /// way.
    /// </summary>
    protected void BeforeCopy(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, bool copy)
    {
      var targetDirectory = Path.GetDirectoryName(this.TargetConfigFile);
      if (copy && !GTFileUtil.DirectoryExists(targetDirectory) && targetDirectory != null)
        Directory.CreateDirectory(targetDirectory);
      this.SearchExcludeFiles(prj);
    }

    /// <summary>
    /// Passes when the last dot part of the path equals fileType, ignoring case, and every part
    /// between the first and the last dot is an enabled tag. Example: "base.metric.xml" with "xml"
    /// gives ["metric", "xml"], so it passes only if "metric" is enabled; "base.xml" gives ["xml"]
    /// and passes at once.
    /// </summary>
    protected static bool ContainsAppendix(string path, string fileType, GTTagList tagList)
    {
      var split = path.Split('.').Skip(1).ToArray();
      if (split.Length == 1 && string.Equals(split[0], fileType,
            System.StringComparison.OrdinalIgnoreCase))
        return true;

      return string.Equals(split[split.Length - 1], fileType, System.StringComparison.OrdinalIgnoreCase) &&
             split.Take(split.Length - 1).All(tagList.IsEnabled);
    }

    /// <summary>
    /// Logs and returns when copying is off; otherwise it searches the folders again so the lists
    /// match the disk, then writes the target only if it does not exist, so an existing file is
    /// never replaced. Exceptions are not caught here, but the finally block still logs the end.
    /// </summary>
    protected void DoCopy(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
      GTInventorApp app, bool copy, bool isUiFile)
    {
      var configName = isUiFile ? "InventorCustomization.xml" : "UserApplicationOptions.xml";
      Logger.Info("{0}", new string('-', 68));
      Logger.Info($"Start creating {configName}");

      if (!copy)
      {
        Logger.Info($"Copy {configName} disabled.");
        return;
      }

      try
      {
        Logger.Info($"Copy {configName} enabled.");

        var projectDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor");
        this.SearchConfigFiles((GTInventorProject)(object)prj, projectDir);

        prj.SendProgressDetail($"Creating {configName}");

        if (!File.Exists(this.TargetConfigFile))
        {
          Logger.Info($"Writing {configName}");
          this.WriteConfigFile(prj, app, isUiFile);
        }
        else
          Logger.Info("Skip copy {0} to {1}, found already a {0} {2}", configName,
            Path.GetDirectoryName(this.TargetConfigFile), this.TargetConfigFile);
      }
      finally
      {
        Logger.Info("Finished creating {0}", configName);
        Logger.Info("");
      }
    }

    /// <summary>
    /// Registers files in the order global, PDM (standard, project, unit, user), project, unit,
    /// user folder, then the private user file; PDM sources need Pdm set to Yes, unit sources need
    /// Globals.UseUnits() and user sources need Globals.HasAdvExtLic. A missing project folder is
    /// logged and, when warnings are displayed, reported to both project and app as warning ERR-0.
    /// </summary>
    protected void SearchAndAnalyze(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
      GTInventorApp app,
      GTLogStringBuilder logMessages, string projectDir, bool isUiFile)
    {
      if (GTFileUtil.DirectoryExists(projectDir))
      {
        this.SearchConfigFiles((GTInventorProject)(object)prj, projectDir);

        this.AnalyzeConfigFile(this._globalConfigFiles, app, GTConfigProType.Global, logMessages, prj, isUiFile);
        if (prj.Prj.Pdm == GTYesNo.Yes)
        {
          this.AnalyzeConfigFile(this._pdmFiles, app, GTConfigProType.Searchmode, logMessages, prj, isUiFile);
          this.AnalyzeConfigFile(this._prjPdmFiles, app, GTConfigProType.ProjectSearchmode, logMessages, prj,
            isUiFile);
          if (Globals.UseUnits())
            this.AnalyzeConfigFile(this._unitPdmConfigFiles, app, GTConfigProType.UnitSearchmode, logMessages, prj,
              isUiFile);
          if (Globals.HasAdvExtLic)
            this.AnalyzeConfigFile(this._userPdmConfigFiles, app, GTConfigProType.UserSearchmode, logMessages, prj,
              isUiFile);
        }

        this.AnalyzeConfigFile(this._projectConfigFiles, app, GTConfigProType.Project, logMessages, prj, isUiFile);

        if (Globals.UseUnits())
          this.AnalyzeConfigFile(this._unitConfigFiles, app, GTConfigProType.Unit, logMessages, prj, isUiFile);
        if (Globals.HasAdvExtLic)
          this.AnalyzeConfigFile(this._userConfigFiles, app, GTConfigProType.UserFolder, logMessages, prj, isUiFile);

        // The private file is the user configuration folder joined with the custom or options file
        // name, both passed through app.ResolveSetting; a null setting counts as empty.
        var file = isUiFile ? prj.SysEnv.UserCustomFile : prj.SysEnv.UserApplConfig;

        this._privateConfigFile =
          GTFileUtil.PathCombine(app.ResolveSetting(prj.SysEnv.UserConfigDir ?? string.Empty),
            app.ResolveSetting(file ?? string.Empty));
        if (!this._privateConfigFile.IsEmpty() && File.Exists(this._privateConfigFile))
          this.AnalyzeConfigFile(new List<string>(1) { this._privateConfigFile }, app,
            GTConfigProType.User, logMessages, prj, isUiFile);

        ((GTInventorProject)(object)prj).Model?.FillPagedSelectables();

        ((GTInventorProject)(object)prj).Model?.AppViewModel.ReValidate(false);
      }
      else
      {
        logMessages.AppendLine($"\tERROR: Project dir {projectDir} not found");
        if (prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
        {
          prj.SetError(new GTErrorObject("ERR-0", $"Project dir {projectDir} not found",
            GTErrorObject.GTSeverity.Warning));
          app.SetError(new GTErrorObject("ERR-0", $"Project dir {projectDir} not found",
            GTErrorObject.GTSeverity.Warning));
        }
      }

      // Runs even when the project folder is missing, so a write-access problem with the target is
      // still logged.
      GTFileUtil.HasWriteAccessToFile(this.TargetConfigFile, logMessages);
    }

    /// <summary>
    /// Only lines containing the marker are kept and joined with "\n"; since "." in the regex never
    /// matches a newline, each match stays inside one line. Each distinct key either gets this
    /// model added to its existing entry, at most once, or becomes a new entry at
    /// customizationContext.Position. Example: gardenor_choose{k||A||B} yields the key "k".
    /// </summary>
    private static void AnalyzeChooseKeys(string[] content, GTProjectOptionsInfo model,
      GTProjectOptionsCustomizationContext customizationContext,
      IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj)
    {
      var chooseKeys =
        string.Join("\n", content.Where(x => x.Contains("gardenor_choose")));
      foreach (var key in GardenorChooseRegex().Matches(chooseKeys)
                 .Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList())
      {
        var choose = prj.ProjectChooseKeys.FirstOrDefault(x => x.ChooseKey == key);
        if (choose is not null)
        {
          if (!choose.Files.Contains(model))
            choose.AddFile(model);
        }
        else
          prj.ProjectChooseKeys.Add(new GTProjectOptionsInfo(prj, key, model, customizationContext.Position));
      }
    }

    private void AnalyzeConfigFile(IReadOnlyCollection<string> fileList, GTInventorApp app, GTConfigProType type,
      GTLogStringBuilder logMessages,
      IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, bool isUiFile)
    {
      // An empty list is only reported when the command line holds "gardenor:debug"; with type
      // Global and an options file the message reads "No global UserApplicationOptions.xml found."
      if (fileList.Count == 0)
      {
        if (!AppContext.CmdArgs.ContainsKey("gardenor:debug"))
          return;
        var configName = isUiFile ? "InventorCustomization.xml" : "UserApplicationOptions.xml";
        logMessages.AppendLine($"No {type.ToString().ToLower()} {configName} found.");
        return;
      }

      foreach (var file in fileList)
      {
        var fileInfo = new FileInfo(file);
        this.AnalyzeNewOrChangedXmlFile(app, prj, file, fileInfo, type, isUiFile);
      }
    }

    /// <summary>
    /// When the app already returns a model for this file, file info and type, nothing is read
    /// again. Otherwise the file is read in its detected encoding, its "&lt;!--" ... "--&gt;"
    /// comments are scanned for project options, and the result goes to the UI or config view
    /// model, then to the choose keys and the selectable lists as the context requires.
    /// </summary>
    private void AnalyzeNewOrChangedXmlFile(GTInventorApp app,
      IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, string file, FileInfo fileInfo,
      GTConfigProType type,
      bool isUiFile)
    {
      if (!isUiFile)
      {
        var model = app.FindInfoModel(file, fileInfo, type);
        if (model is not null)
          return;
      }
      else
      {
        var model = app.FindUiInfoModel(file, fileInfo, type);
        if (model is not null)
          return;
      }

      var encoding = GetFileEncoding(file);
      var infoContent = GTFileUtil.ReadNonBlocking(file, encoding);
      var customizationContext =
        GTProjectOptionsBuilderUtil.SearchForProjectOptions(infoContent, "<!--",
          "-->");

      var projectOptionsInfo = isUiFile
        ? app.AddToUiViewModel((GTInventorProject)(object)prj, type, file, customizationContext)
        : app.AddToConfigViewModel(prj, type, file, customizationContext);

      projectOptionsInfo?.AddFileContent(infoContent);

      if (customizationContext.HasChooseKeys)
        AnalyzeChooseKeys(infoContent, projectOptionsInfo, customizationContext, prj);

      if (customizationContext.IsSelectable)
        ((GTInventorProject)(object)prj).Model.AddToSelectableConfigViewModel(projectOptionsInfo);
      if (customizationContext.HasChooseKeys)
        ((GTInventorProject)(object)prj).Model.AddToSelectableChooseKeys(prj.ProjectChooseKeys);
    }

    /// <summary>
    /// A null list or null entry is skipped, and so is a file whose model is disabled; a file with
    /// no model at all is still appended.
    /// </summary>
    private void AppendConfigs(IReadOnlyCollection<string>? fileList, GTConfigProType type, GTInventorApp app,
      Stream output, StreamWriter s, IGTGenericProject prj, bool isUiFile)
    {
      if (fileList is null)
        return;

      foreach (var file in fileList)
      {
        if (file is null)
          continue;


        var model = isUiFile ? app.GetViewModelForUiFile(type, file) : app.GetCproViewModelForConfigFile(type, file);
        if (model?.EnabledConfig == false)
        {
          Logger.Info("Config disabled by user {0}", file);
          continue;
        }

        Logger.Info("Appending {0} to {1}", file, this.TargetConfigFile);
        var encoding = GetFileEncoding(file);
        using (var tr = new StreamReader(file, encoding))
        {
          // Each fragment starts with a comment naming its source path, so the merged file shows
          // where each block came from.
          s.WriteLine(@"<!--           " + file + @"           -->");
          string? line;
          var regex = GardenorChooseRegex();
          while ((line = tr.ReadLine()) is not null)
          {
            // XML declarations and root open and close tags are dropped so that all fragments sit
            // inside the one root written by WriteConfigFile.
            if (line.Contains("<?xml"))
              continue;
            if (line.Contains("<ApplicationOptions"))
              continue;
            if (line.Contains("</ApplicationOptions"))
              continue;
            if (line.Contains("<InventorCustomizations"))
              continue;
            if (line.Contains("</InventorCustomizations"))
              continue;

            var resLine = line;
            // When the StartsWith extension matches the trimmed line against the exclude prefixes,
            // the whole line is wrapped in a comment; e.g. prefix "<Foo" turns "  <Foo/>" into
            // "<!--   <Foo/> -->".
            if (line.Trim().StartsWith(this._excludeList))
              resLine = "<!-- " + line + " -->";

            // The line is encoded in the source encoding, converted to UTF-8 bytes and decoded
            // again, so characters the source encoding cannot hold may not survive.
            var enc = encoding.GetBytes(resLine);
            var utf8Bytes = System.Text.Encoding.Convert(encoding, System.Text.Encoding.UTF8, enc);
            var writeLine = System.Text.Encoding.UTF8.GetString(utf8Bytes);
            // Only the first marker on a line is replaced. The key enabled gives the second
            // alternative; otherwise, or if the key is unknown, the third is used. Example:
            // gardenor_choose{k||A||B} becomes A when k is enabled.
            if (model?.HasChooseKeys == true)
              if (writeLine.Contains("gardenor_choose") && regex.IsMatch(writeLine))
              {
                var match = regex.Match(writeLine);
                var matches = match.Groups;
                var matchString = matches[0].Value;
                writeLine = writeLine.Replace(matchString,
                  prj.ProjectChooseKeys.FirstOrDefault(x => string.Equals(x.ChooseKey, matches[1].Value))
                    ?.EnabledConfig == true
                    ? matches[2].Value
                    : matches[3].Value);
              }

            // Settings are resolved after the choose marker is replaced, so resolved values never
            // reach the regex.
            s.WriteLine(app.ResolveSetting(writeLine));
          }

          // The newline byte goes straight to the file stream; AutoFlush has already pushed the
          // writer's earlier lines, so it lands after them.
          output.WriteByte(0x0A);
        }
      }
    }

    /// <summary>
    /// Strict UTF-8 is tried first, then strict UTF-16 for content that starts with a UTF-16
    /// byte-order mark, and the ANSI code page is the fallback otherwise.
    /// </summary>
    private static Encoding GetFileEncoding(string inputFileName)
    {
      //sb - holds whole file
      var sb = new StringBuilder();

      //buf - holds content in byte array
      var buf = System.IO.File.ReadAllBytes(inputFileName);

      Encoding encoding;

      //1. Try to read the content as UTF8 Encoding
      var decoder = Encoding.UTF8.GetDecoder();
      // DecoderExceptionFallback makes an invalid byte throw instead of being replaced, which is
      // how each attempt fails. Example: content starting with the UTF-16 mark 0xFF 0xFE is never
      // valid UTF-8, so it reaches the second attempt.
      decoder.Fallback = new DecoderExceptionFallback();

      try
      {
        // Passing true also rejects a multi-byte sequence cut off at the end of the file.
        var charBuffer = new char[decoder.GetCharCount(buf, 0, buf.Length, true)];
        decoder.GetChars(buf, 0, buf.Length, charBuffer, 0);
        System.Array.ForEach(charBuffer, c => sb.Append(c));
        encoding = Encoding.UTF8;
        return encoding;
      }
      catch (DecoderFallbackException)
      {
        try
        {
          //2. Try to read the content as UNICODE, only with its byte-order mark: strict UTF-16
          // decodes almost any even-length single-byte text without error
          if (buf is not ([0xFF, 0xFE, ..] or [0xFE, 0xFF, ..])) throw new DecoderFallbackException();
          var unicodeDecoder = Encoding.Unicode.GetDecoder();
          unicodeDecoder.Fallback = new DecoderExceptionFallback();

          var charBuffer = new char[unicodeDecoder.GetCharCount(buf, 0, buf.Length, true)];
          unicodeDecoder.GetChars(buf, 0, buf.Length, charBuffer, 0);
          System.Array.ForEach(charBuffer, c => sb.Append(c));
          encoding = Encoding.Unicode;
          return encoding;
        }
        catch (DecoderFallbackException)
        {
          //go for the default encoding
          encoding = CodePagesEncodingProvider.Instance.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage) ?? Encoding.Default;
          // The current culture's ANSI code page is used when the provider knows it; otherwise
          // Encoding.Default is returned.
          return encoding;
        }
      }
    }

    /// <summary>
    /// Group 1 is the key, group 2 the text used when that key is enabled and group 3 the text
    /// otherwise; all three are greedy and none crosses a line break.
    /// </summary>
    [GeneratedRegex("gardenor_choose\\{(.*)\\|\\|(.*)\\|\\|(.*)\\}")]
    private static partial Regex GardenorChooseRegex();

    /// <summary>
    /// Trims each line and drops blank lines and lines starting with '!'; a missing file or a read
    /// error adds nothing.
    /// </summary>
    private void ReadExcludeFile(string dir)
    {
      var file = GTFileUtil.PathCombine(dir, "exclude.txt");
      try
      {
        if (File.Exists(file))
          this._excludeList.AddRange(File.ReadAllLines(file).Select(x => x.Trim())
            .Where(x => !x.IsEmpty() && !x.StartsWith('!')).ToList());
      }
      catch
      {
        // ignored
      }
    }

    /// <summary>
    /// PDM lists are only refreshed when Pdm is Yes and user lists only with Globals.HasAdvExtLic,
    /// otherwise they keep earlier contents; every reader checks the same flags before using them.
    /// Unit lists are rebuilt from all current unit folders.
    /// </summary>
    private void SearchConfigFiles(GTInventorProject prj, string projectDir)
    {
      this._globalConfigFiles = this.SearchConfigFiles(GTAppUtil.GetStandardFolder("inventor"), prj);
      if (prj.Prj.Pdm == GTYesNo.Yes)
      {
        this._pdmFiles =
          this.SearchConfigFiles(
            GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("inventor"), Pdm), prj);

        this._prjPdmFiles = this.SearchConfigFiles(GTFileUtil.PathCombine(projectDir, Pdm), prj);

        if (Globals.UseUnits())
        {
          this._unitPdmConfigFiles.Clear();
          foreach (var item in GTAppUtil.GetCurrentUnitFolders("inventor"))
            this._unitPdmConfigFiles.AddRange(this.SearchConfigFiles(GTFileUtil.PathCombine(item, Pdm),
              prj));
        }

        if (Globals.HasAdvExtLic)
          this._userPdmConfigFiles =
            this.SearchConfigFiles(
              GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("inventor"), Pdm), prj);
      }

      if (Globals.UseUnits())
      {
        this._unitConfigFiles.Clear();
        foreach (var item in GTAppUtil.GetCurrentUnitFolders("inventor"))
          this._unitConfigFiles.AddRange(this.SearchConfigFiles(item, prj));
      }

      if (Globals.HasAdvExtLic)
        this._userConfigFiles = this.SearchConfigFiles(GTAppUtil.GetCurrentUserFolder("inventor"), prj);

      this._projectConfigFiles = this.SearchConfigFiles(projectDir, prj);
    }

    /// <summary>
    /// First, tags come from the dot parts after the first part of each file name that _searchTags
    /// accepts, e.g. "base.metric.xml" gives "metric" and "xml"; tags already listed and "xml" in
    /// any case are dropped and the rest added to the project tag list. Then the files _whereClause
    /// accepts with that updated list are returned, ordered by file name. Any exception, such as a
    /// missing folder, gives an empty list.
    /// </summary>
    private List<string> SearchConfigFiles(string dir, IGTGenericProject p)
    {
      try
      {
        var tagList = p.TagList;

        var redundantTags = Directory.EnumerateFiles(dir).Where(x =>
            _searchTags.Invoke(Path.GetFileName(x)) && Path.GetFileName(x).Split('.').Length > 1)
          .SelectMany(x => x.Substring(x.LastIndexOf('\\') + 1).Split('.').Skip(1)).ToList();

        redundantTags.RemoveAll(tagList.Contains);
        redundantTags.RemoveAll(x => string.Equals(x, "xml",
          System.StringComparison.OrdinalIgnoreCase));

        tagList.AddRange(redundantTags, p);

        return Directory.EnumerateFiles(dir).Where(x => _whereClause.Invoke(x, tagList))
          .OrderBy(x => x.Substring(x.LastIndexOf('\\') + 1)).ToList();
      }
      catch
      {
        return new List<string>();
      }
    }

    /// <summary>
    /// Reads exclude files from the standard and project folders, and with Pdm set to Yes also from
    /// the project's and the standard folder's PDM subfolders.
    /// </summary>
    private void SearchExcludeFiles(
      IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj)
    {
      var projectDir = GTAppUtil.GetProjectFolder(prj.Prj.ProjectDir, "inventor");
      var standardDir = GTAppUtil.GetStandardFolder("inventor");
      this.ReadExcludeFile(standardDir);
      this.ReadExcludeFile(projectDir);
      if (prj.Prj.Pdm != GTYesNo.Yes)
      {
        return;
      }

      var prjPdmDir = GTFileUtil.PathCombine(projectDir, Pdm);
      var pdmDir = GTFileUtil.PathCombine(standardDir, Pdm);
      this.ReadExcludeFile(prjPdmDir);
      this.ReadExcludeFile(pdmDir);
    }

    /// <summary>
    /// Appends to TargetConfigFile without sharing, writing a declaration and a root element (for
    /// options, versioned by app.AppDefinition.GetRegistryVersion()), then fragments in the order
    /// global, PDM, unit, unit PDM, project, project PDM, user folder, user PDM and private file,
    /// then the closing tag. Errors are logged, not rethrown; whatever was written stays, and
    /// DoCopy then skips the existing file.
    /// </summary>
    private void WriteConfigFile(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
      GTInventorApp app, bool isUiFile)
    {
      FileStream? targetFileStream = null;
      if (this.TargetConfigFile is null)
      {
        Logger.Info("Path not valid {0}", this.TargetConfigFile);
        return;
      }

      try
      {
        targetFileStream = new FileStream(this.TargetConfigFile, FileMode.Append, FileAccess.Write,
          FileShare.None, 4096,
          true);
        using (var targetStream =
               new StreamWriter(targetFileStream, new UTF8Encoding(false)))
        {
          targetStream.AutoFlush = true;

          targetStream.WriteLine(@"<?xml version=""1.0"" encoding=""utf-16"" standalone=""no"" ?>");
          targetStream.WriteLine(isUiFile
            ? @"<InventorCustomizations RevID=""1"">"
            : @"<ApplicationOptions Platform=""Vista"" Version=""" + app.AppDefinition.GetRegistryVersion() +
              @" Production Candidate"">");

          this.AppendConfigs(this._globalConfigFiles, GTConfigProType.Global, app,
            targetFileStream, targetStream, prj, isUiFile);
          if (prj.Prj.Pdm == GTYesNo.Yes)
            this.AppendConfigs(this._pdmFiles, GTConfigProType.Searchmode, app, targetFileStream, targetStream,
              prj, isUiFile);
          if (Globals.UseUnits())
          {
            this.AppendConfigs(this._unitConfigFiles, GTConfigProType.Unit, app, targetFileStream,
              targetStream, prj, isUiFile);
            if (prj.Prj.Pdm == GTYesNo.Yes)
              this.AppendConfigs(this._unitPdmConfigFiles, GTConfigProType.UnitSearchmode, app, targetFileStream,
                targetStream, prj, isUiFile);
          }

          this.AppendConfigs(this._projectConfigFiles, GTConfigProType.Project, app, targetFileStream,
            targetStream, prj, isUiFile);

          if (prj.Prj.Pdm == GTYesNo.Yes)
            this.AppendConfigs(this._prjPdmFiles, GTConfigProType.ProjectSearchmode, app, targetFileStream,
              targetStream, prj, isUiFile);

          if (Globals.HasAdvExtLic)
          {
            this.AppendConfigs(this._userConfigFiles, GTConfigProType.UserFolder, app, targetFileStream,
              targetStream, prj, isUiFile);
            if (prj.Prj.Pdm == GTYesNo.Yes)
              this.AppendConfigs(this._userPdmConfigFiles, GTConfigProType.UserSearchmode, app,
                targetFileStream,
                targetStream, prj, isUiFile);
          }

          if (File.Exists(this._privateConfigFile))
            this.AppendConfigs([this._privateConfigFile], GTConfigProType.User, app,
              targetFileStream, targetStream, prj, isUiFile);
          // The UI root gets an empty settings element just before it is closed.
          if (isUiFile)
            targetStream.WriteLine(
              @"<InventorCustomizationSettings><KeyName/><KeyContents/></InventorCustomizationSettings>");
          targetStream.WriteLine(isUiFile ? "</InventorCustomizations>" : "</ApplicationOptions>");
          targetFileStream.WriteByte(0x0A);
        }
      }
      catch (System.Exception e)
      {
        Logger.Error(e);
      }
      finally
      {
        // Covers a failure before the writer exists; otherwise disposing the writer has already
        // closed this stream.
        targetFileStream?.Dispose();
      }
    }
  }
}
