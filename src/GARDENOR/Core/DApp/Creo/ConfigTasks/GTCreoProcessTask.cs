/*
 * Prepares and launches a Creo process for a project. Validation resolves the project's start key
 * (a .psf file) and turns its ENV= lines into environment variables for the child process. It also
 * builds the license lists and license servers from that key and registers a license context for
 * each server. OnBeforeDo prepares the working and trail directories, the language and the
 * remaining environment. OnDo writes a start batch file and either starts it or, in worker mode,
 * only leaves it as output. The three overrides share _psfKeySettings, _licenseKey and
 * _origLicEntry, and OnBeforeDo and OnDo rely on values that OnDoValidate sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Api.Enums.SUT;
using CreoApp.Database;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.Enums;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks;

public class GTCreoProcessTask : GTGenericProcessTask<GTCreoApp, GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext>
{
    /// <summary>
    /// Key of the license-server entry. It is read from the parsed psf settings and also set as an
    /// environment variable of the process to the chosen servers.
    /// </summary>
    private const string PtcDLicenseFile = "PTC_D_LICENSE_FILE";
    /// <summary>
    /// Name of the psf entry that holds the license list, copied from the app definition in
    /// OnDoValidate. It is the key into _psfKeySettings for every license lookup, so a null value
    /// makes those lookups throw.
    /// </summary>
    private string _licenseKey;
    /// <summary>
    /// License entry exactly as read from the most recent psf file. AddFeaturesFromSelectables
    /// restores it before appending feature tokens, so repeated calls start from the same text
    /// instead of piling features up.
    /// </summary>
    private string _origLicEntry;
    /// <summary>
    /// Variable name to value, filled from the ENV= lines of every psf file read. It is never
    /// cleared, so a later file overwrites equal keys and keeps the others. For += and -= lines
    /// only the new part is stored, not the combined environment value.
    /// </summary>
    private readonly Dictionary<string, string> _psfKeySettings = new();
    /// <summary>
    /// Set when the start key is missing or validation fails on a Creo10Plus release. It is passed
    /// to GetCreoStartString, and after a start it triggers copying psf files from the temp folder
    /// to the user folder.
    /// </summary>
    private bool _useAlternativeExe;

    /// <summary>
    /// Fixes the folders, pushes project data and environment into the process, resolves the
    /// working directory and removes unreachable keys. It then picks the start key and loads
    /// licenses from it. On a GTValidationException it clears features, base licenses and servers
    /// and rethrows. Any other exception is wrapped in a GTValidationException, except on
    /// Creo10Plus, where it switches to the alternative executable and only warns. The collected
    /// log is always handed to the project logger.
    /// </summary>
    protected override void OnDoValidate(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
            var startMsg = new GTLogStringBuilder();
            startMsg.AppendLine("**********");
            startMsg.AppendLine("\tStart configure creo process environment");
            try
            {
                ProjectDir = prj.Prj.TxtApplprojectdir;
                // A non-empty TxtSutData whose resolved value is rooted is kept as written.
                // Otherwise it is combined with the "parametric" data folder, so a relative
                // "data\x" ends up below that folder. The rooted check uses the resolved value,
                // but the unresolved text is what gets stored.
                DataFolder = !prj.Prj.TxtSutData.IsEmpty() && Path.IsPathRooted(ResolveSetting(prj.Prj.TxtSutData)) ? prj.Prj.TxtSutData : GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("parametric"), prj.Prj.TxtSutData);
                ApplicationFolder = "parametric";
                _licenseKey = app.AppDefinition.LicenseKey;
                // Copies every public property of the project DTO into the process environment
                // first. The explicit SetEnvironmentVariable calls that follow can then override
                // entries with the same name.
                SetPropertiesFromPrjToProcess(prj);
                SetEnvironmentVariables(prj, app, startMsg);

                app.WorkingDir = GTCreoUtil.GetWorkingDirectory(prj, app, startMsg);
                startMsg.AppendLine("\tUsing working directory " + app.WorkingDir);

                // Runs before the key is chosen. For each active key it reads the psf and
                // registers its license servers. Keys that cannot be found are deactivated, so the
                // active list built below only holds reachable keys.
                FilterPsfFileList(prj, app, startMsg);
                
                SetCreoEnvVariables(prj, app, startMsg);

                string psf = GetPsfKey(prj, app);

                // An existing directory passes without a rights check; only a missing directory
                // without write access fails.
                if (!GTFileUtil.DirectoryExists(app.WorkingDir) && !GTFileUtil.HasWriteAccessToFile(app.WorkingDir, startMsg))
                {
                    throw new GTValidationException("ERR-4", "Insufficient rights for file " + app.WorkingDir, GTErrorObject.GTSeverity.Error);
                }

                // A named key that is absent on disk only counts as an error when keys are not
                // synced. With SutSyncProekeys set to Yes, SearchPsfKey looks in other folders
                // further down.
                if (!psf.IsEmpty() && !File.Exists(psf) && prj.Prj.SutSyncProekeys != GTYesNo.Yes)
                {
                    if (prj.Prj.GetCreoRelease() != GTProePathId.Creo10Plus)
                    {
                        throw new GTValidationException("ERR-6", "Psf key not found " + psf, GTErrorObject.GTSeverity.Error);
                    }
                    
                    _useAlternativeExe = true;
                    if(prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
                    {
                        prj.SetError(new GTErrorObject("ERR-6", "Psf key not found " + psf + ".\nControl Center will be started.", GTErrorObject.GTSeverity.Warning));
                        app.SetError(new GTErrorObject("ERR-6", "Psf key not found " + psf + ".\nControl Center will be started.", GTErrorObject.GTSeverity.Warning));
                    }

                    return;
                }

                // The project is cast to GTCreoProject here and in the following steps, so
                // validation requires that concrete type.
                var usedPsfKeys = ((GTCreoProject)prj).PsfKeyList.Where(x => x.Active).ToList();
                // With exactly one active key and no choice made, that key's file becomes the
                // start key automatically.
                if (usedPsfKeys.Count == 1 && psf.IsEmpty())
                {
                    psf = app.AppDefinition.GetPsfFile(usedPsfKeys[0].PsfKey);
                }

                // The chosen file name is compared with the active keys, ignoring case and the
                // path. When it is not among them, features and base licenses are cleared and a
                // warning is raised, but validation continues.
                if (usedPsfKeys.Count > 0 && !usedPsfKeys.Exists(x => String.Equals(x.PsfKey, Path.GetFileName(psf), StringComparison.OrdinalIgnoreCase)))
                {
                    app.Features = new List<string>();
                    app.BaseLics = new List<string>();
                    if (prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
                    {
                        prj.SetError(new GTErrorObject("ERR-5", "Startkey must be selected", GTErrorObject.GTSeverity.Warning));
                        app.SetError(new GTErrorObject("ERR-5", "Startkey must be selected", GTErrorObject.GTSeverity.Warning));
                    }
                }

                // Several active keys and no choice: the project is flagged so the user must pick
                // a key, and licensing is skipped for now.
                if (psf.IsEmpty() && usedPsfKeys.Count > 0)
                {
                    ((GTCreoProject)prj).UserMustDefine = true;
                    return;
                }

                // With synced keys, the bare file name is searched in the user, project, standard
                // and unit folders. Without synced keys, psf is returned unchanged.
                psf = SearchPsfKey(prj, app, psf);

                if (psf.IsEmpty())
                {
                    if (prj.Prj.GetCreoRelease() != GTProePathId.Creo10Plus)
                    {
                        throw new GTValidationException("ERR-5", "Startkey is not defined", GTErrorObject.GTSeverity.Error);
                    }
                    
                    _useAlternativeExe = true;
                    if(prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
                    {
                        prj.SetError(new GTErrorObject("ERR-5", "Startkey is not defined.\nControl Center will be started.", GTErrorObject.GTSeverity.Warning));
                        app.SetError(new GTErrorObject("ERR-5", "Startkey is not defined.\nControl Center will be started.", GTErrorObject.GTSeverity.Warning));
                    }

                    return;
                }
                
                // The order matters. ReadPsfFile fills _psfKeySettings and _origLicEntry, and
                // CheckPsfFile needs that license entry. RequestLicenses parses the entry and sets
                // LicServers. RequestLicServer reads the file again and registers each server.
                ReadPsfFile(psf, startMsg);

                CheckPsfFile(prj.LicenseContext, psf, startMsg);

                RequestLicenses(prj, app, startMsg);

                RequestLicServer(psf, prj, app, startMsg);

                ((GTCreoProject)prj).CheckBorrowing(app);

                // Polls every 10 ms until the view model exists; there is no timeout, so
                // validation blocks until it appears.
                while (((GTCreoProject)prj).Model.AppViewModel == null)
                {
                    Thread.Sleep(10);
                }

                ((GTCreoProject)prj).Model.AppViewModel.Startkey = Path.GetFileName(psf);
            }
            catch (GTValidationException)
            {
                // Cleared so that no half-built license state survives a failed validation.
                app.Features = new List<string>();
                app.BaseLics = new List<string>();
                app.LicServers = string.Empty;
                throw;
            }
            catch (Exception e)
            {
                // Before Creo10Plus, any unexpected error fails validation; from Creo10Plus on it
                // is logged and the alternative executable is used.
                if (prj.Prj.GetCreoRelease() != GTProePathId.Creo10Plus)
                {
                    throw new GTValidationException("ERR-5", "Error during validation " + e.Message, GTErrorObject.GTSeverity.Error);
                }
                
                startMsg.AppendLine("ERROR: " + e.Message);
                _useAlternativeExe = true;
                if(prj.SysEnv.StandardSystemEnvs.DisplayWarnings == GTYesNo.Yes)
                {
                    prj.SetError(new GTErrorObject("ERR-5", "Error during validation " + e.Message + "\nControl Center will be started.", GTErrorObject.GTSeverity.Warning));
                    app.SetError(new GTErrorObject("ERR-5", "Error during validation " + e.Message + "\nControl Center will be started.", GTErrorObject.GTSeverity.Warning));
                }
            }
            finally
            {
                startMsg.AppendLine("**********");
                startMsg.AppendLine("\tFinished configure creo process environment");
                // Runs on success, on early return and on failure alike, so the log always reaches
                // the project logger.
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, startMsg);
            }
        }

    /// <summary>
    /// Builds the license lists from the entry under _licenseKey and throws -36 when there is none.
    /// The entry is split at "(": "A B ( C D )" gives base [A, B] and features [C, D]. With no "("
    /// or more than one, the feature list is empty. Features then holds the base licenses, the
    /// feature licenses and the tokens of every enabled CproFeatures option.
    /// </summary>
    public void EvaluateLicenseSettings(GTCreoApp app)
    {
        app.Features = new List<string>();
        if (!_psfKeySettings.TryGetValue(_licenseKey, out var configLicenses))
        {
            throw new GTValidationException("-36", "No valid Psf key found.", GTErrorObject.GTSeverity.Error);
        }
        var licSplits = configLicenses.Split('(');
        app.BaseLics = ParseLicenses(licSplits[0]);
        app.FeatureLics = licSplits.Length == 2
            ? ParseLicenses(licSplits[1])
            : new List<string>();
        
        // Errors while collecting features are swallowed; Features keeps whatever was added before
        // the failure.
        try
        {
            app.Features.AddRange(app.BaseLics.Where(x => !x.IsEmpty()));
            app.Features.AddRange(app.FeatureLics.Where(x => !x.IsEmpty()));

            foreach (var option in app.CproFeatures.Where(kvp => kvp.Key.EnabledConfig))
            {
                app.Features.AddRange(option.Value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Exposes the environment variables of the process start info, including those taken from psf
    /// files.
    /// </summary>
    public StringDictionary GetEnvSettings()
    {
        return Process.StartInfo.EnvironmentVariables;
    }

    /// <summary>
    /// Empty string when no psf read has supplied the license-server entry.
    /// </summary>
    public string GetLicServerFromPsf()
    {
        return _psfKeySettings.TryGetValue(PtcDLicenseFile, out var server) ? server : string.Empty;
    }

   /// <summary>
   /// Runs before the start: creates the working directory, rebuilds the license entry with the
   /// selected features, sets the start directory, language and environment, prepares the trail
   /// directory and runs the pre-start batches. Any exception is only logged, so the start goes
   /// ahead with whatever had been set up to that point.
   /// </summary>
   public override void OnBeforeDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      try
      {
        var workingDir = ResolveSetting(app.WorkingDir); 
        if (!GTFileUtil.DirectoryExists(workingDir))
        {
          Directory.CreateDirectory(workingDir);
        }

        // Depends on _licenseKey and _origLicEntry from validation.
        AddFeaturesFromSelectables(app);
        
        // In debug mode the process starts in the log configuration directory instead of the
        // working directory.
        Process.StartInfo.WorkingDirectory = prj.IsDebug ? LogConfigDir : workingDir;

        OnBeforeDo();

        // Language id "0" or empty clears PRO_LANG and LANG. It then copies them back from this
        // process's own environment when set there, so the child sees the host's values instead of
        // any set earlier in this task.
        if (prj.Prj.TxtLangId == "0" || prj.Prj.TxtLangId.IsEmpty())
        {
          Logger.Info("Ignore creo lang settings.");
          SetEnvironmentVariable("PRO_LANG", string.Empty);
          SetEnvironmentVariable("LANG", string.Empty);
          var proLang = Environment.GetEnvironmentVariable("PRO_LANG");
          if (!proLang.IsEmpty())
          {
            SetEnvironmentVariable("PRO_LANG", proLang);
          }
          var lang = Environment.GetEnvironmentVariable("LANG");
          if (!lang.IsEmpty())
          {
            SetEnvironmentVariable("LANG", lang);
          }
        }
        else
        {
          // Id "1" maps the current Windows language to a Creo language code through FindProeLang.
          if (prj.Prj.TxtLangId == "1" || prj.Prj.TxtLangId.IsEmpty())
          {
            Logger.Info("Setting Creo language to system language.");
            string proeLang = FindProeLang(GARDENOR.Context.GTContextProvider.LazyLoadContext.Globals.Value.CurrentWindowsLang);
            Logger.Info("Setting Creo language to {0}.", proeLang);
            SetEnvironmentVariable("PRO_LANG", proeLang);
            SetEnvironmentVariable("LANG", proeLang);
          }
          else
          {
            // Any other id is parsed as a GTCreoLangId name or number, ignoring case. An unknown
            // value throws, and the outer catch then skips the rest of this setup.
            GTCreoLangId selLangId = (GTCreoLangId)Enum.Parse(typeof(GTCreoLangId), prj.Prj.TxtLangId, true);
                    
            Logger.Info("Setting Creo language to {0}.", selLangId.GetDisplayNameAttribute());
            SetEnvironmentVariable("PRO_LANG", selLangId.GetStringAttribute());
            SetEnvironmentVariable("LANG", selLangId.GetStringAttribute());
          }
        }

        // Applies the project, alias, system and global settings to the process again. Later calls
        // override earlier ones with the same variable name.
        SetEnvsFromPrj(prj.Prj);
        SetEnvsUserAlias();

        SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "parametric");
        SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserConfigDir);
        SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserConfigDir));
        SetCreoEnvVariables(prj, app);

        AddGlobalAndProjectEnvVariables(prj.Prj.IntProjectId, prj, app);
        
        // Runs after every variable is set, so it sees the final values.
        ResolveEnvVariables();
        
        var trailDir = CalculateTrailDir(prj, app);
        // The backup runs before the deletion below, so the previous session's trail.txt.1 is kept
        // in trailold.
        BackupTrailFile(trailDir);

        Logger.Info("Using Trail Dir {0}", trailDir);
        
        try
        {
          if (GTFileUtil.DirectoryExists(trailDir))
          {
            // Removes trail.txt and its numbered copies; failures are logged and do not stop the
            // start.
            Array.ForEach(Directory.GetFiles(trailDir, "trail.txt.*"), File.Delete);
            File.Delete(GTFileUtil.PathCombine(trailDir, "trail.txt"));
          }
          else
          {
            Directory.CreateDirectory(trailDir);
          }
        }
        catch (Exception e)
        {
          Logger.Error(e);
        }
        
        // The Yes/No search mode is passed as a flag to the pre-start batches of the project
        // folder.
        DoPreStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"), "parametric", (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes));
      }
      catch (Exception e)
      {
        Logger.Error(e);
      }
    }

    /// <summary>
    /// Does nothing when the app still needs installing. Otherwise it applies extra environment
    /// entries and flags, picks the batch file, and loads the key again if validation did not. It
    /// then writes the batch and starts it, or only keeps it in worker mode. Errors after the key
    /// loading are logged, not rethrown.
    /// </summary>
    public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      if (app.NeedsInstall)
        return;
      foreach (var kvp in app.AdditionalEnv)
      {
        Process.StartInfo.Environment[kvp.Key] = kvp.Value;
      } 
      
      SetEnvironmentVariable("GTFC_ADMIN", UserContext.UserRights.IsGtfcAdmin ? "1" : "0");
      
      SetEnvironmentVariable("GT_TELEMETRY", StarterContext.GardeNorStati?.Contains(GTGardenorStatus.Telemetry) ?? false ? "1" : "0");
      
      Process.StartInfo.ErrorDialog = false;
      Logger.Info("{0}", new string('-', 68));
      var batchFile = GTAppUtil.GetRandomBatchFile();

      // In worker mode the batch path comes from the gardenor:expcfg argument or defaults to
      // sutcfg.bat in the temp folder. Any old file there is deleted first.
      if (AppContext.AppStatus.Contains(GTAppStates.Worker))
      {
        batchFile = AppContext.CmdArgs.ContainsKey("gardenor:expcfg")
          ? ResolveSetting(AppContext.CmdArgs.GetCmdArg("gardenor:expcfg"))
          : GTFileUtil.PathCombine(GTAppUtil.GetTempFolder(), "sutcfg.bat");
        GTFileUtil.Delete(batchFile, true, true);
      }

      // Empty settings mean validation did not load a key, for example after an early return. The
      // key is then read here without a log, and exceptions from this block reach the caller.
      if (_psfKeySettings.Count == 0)
      {
        var psf = GetPsfKey(prj, app);
        psf = SearchPsfKey(prj, app, psf);
        ReadPsfFile(psf, null);
        CheckPsfFile(prj.LicenseContext, psf);
        RequestLicenses(prj, app);
        RequestLicServer(psf, prj, app);
      }
        
      try
      {
        prj.SendProgressDetail("Starting Creo");
        
        var currShowsNotificationVer = new GTCreoNewStrategy().ConvertToComparableVersion("10.0.2.0");
        var showNotification = prj.Prj.SutSyncProekeys == GTYesNo.Yes && (app.AppDefinition.GetComparableVersion() >= currShowsNotificationVer);
        var psf = app.AppDefinition.GetPsfFile("gardenor.psf", showNotification);
        var startString = app.AppDefinition.GetCreoStartString(psf, app.Borrow, prj.PrjCmdArgs, _useAlternativeExe);
        
        // An external start replaces the built start string with a call of the configured command
        // and its arguments.
        if (prj.Prj.UseExternStart == 1)
          startString = "call \"" + prj.Prj.ExternStartCmd + "\" " + prj.Prj.ExternStartCmdArgs;

        var startDir = prj.IsDebug ? app.ResolveSetting(LogConfigDir) : app.WorkingDir;
        Logger.Info("Working directory: {0}", startDir);
        Logger.Debug("Start batch : {0}", batchFile);
        
        var sLogFile = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName).Replace(@"\", @"\\");
        var projectPath = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");
        var standardFolder = GTAppUtil.GetStandardFolder("parametric");
        var unitFolders = Globals.UseUnits() ? GTAppUtil.GetCurrentUnitFolders("parametric").ToList() : new List<string>();
        var userFolder = Globals.HasAdvExtLic ? GTAppUtil.GetCurrentUserFolder("parametric") : string.Empty;
        
        // The license line sets the license key to the current entry, including appended features;
        // the indexer throws if that entry is missing.
        WriteBatchFile(
          prj.SysEnv.EnableStopBatches == GTYesNo.Yes,
          startDir,
          batchFile,
          startString,
          sLogFile,
          projectPath,
          standardFolder,
          unitFolders,
          userFolder,
          "set " + app.AppDefinition.LicenseKey + "=" + _psfKeySettings[_licenseKey],
          prj.Prj.GetCreoType().GetDisplayNameAttribute(),
          false);

        // Collapses doubled separators and trims the trailing ones, so "C:\a;;C:\b;" becomes
        // "C:\a;C:\b".
        Process.StartInfo.EnvironmentVariables["PATH"] = Process.StartInfo.EnvironmentVariables["PATH"].Replace(";;", ";").TrimEnd(';');
        
        if (!AppContext.AppStatus.Contains(GTAppStates.Worker))
        {
          // Education mode is initialised from the final license entry before the process starts.
          prj.LicenseContext.InitEducationMode(_psfKeySettings[_licenseKey]);
          // Starts the batch and waits for a process named "xtop", reporting progress through
          // SendProgressDetail. The last flag depends on stop batches being disabled and on
          // borrowing not being used.
          Process.Start(new GTStartBehavior<GTCreoLicenseContext>(
            prj.Prj.IntProjectId,
            prj.LicenseContext,
            ResolveSetting(startDir),
            batchFile,
            "xtop",
            GTAppStates.XtopFound,
            GTLangUtil.GetTranslation("Creo_Waiting_Started"),
            prj.SendProgressDetail,
            !app.Borrow,
            50000,
            1),
            prj.StarterLicenseContext,
            prj.SysEnv.EnableStopBatches != GTYesNo.Yes && !app.Borrow);
          
          GTMessenger.Send(new GTProjectStartMessage(prj.Prj.IntProjectId, GTProjectType.Creo, prj.CurrentSelectedPrjGroup.GetValueOrDefault()));
          
          Logger.Info("Creo started");
          DoPostStartBatches(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"), "parametric", (prj.Prj.TbxSearchMode == GTTbxSearchMode.Yes));
          // Only with the alternative executable: every psf file in the system temp folder is
          // copied into the user folder, overwriting existing files.
          if (!_useAlternativeExe)
            return;
          var psfFiles = Directory.GetFiles(Path.GetTempPath(), "*.psf");
          var dest = GTAppUtil.GetUserFolder();
          foreach (var f in psfFiles)
          {
            var fileName = Path.GetFileName(f);
            GTFileUtil.Copy(f, Path.Combine(dest, fileName), true);
          }
        }
        else
        {
          // Worker mode does not start Creo; the written batch file is the result.
          Logger.Info("Creo config {0} created, with project {1}.", batchFile, prj.Prj.TxtApplProiName);
        }
      }
      catch (Exception exception)
      {
        Logger.Error(exception);
      }
      finally
      {
        Logger.Info("");
      }
    }
    
    /// <summary>
    /// Restores the original license entry, then adds tokens from enabled CproFeatures options.
    /// When the entry ends with ')', the tokens go before the first ')': "A ( B )" with C becomes
    /// "A ( B  C)". Otherwise a new group is appended: "A B" becomes "A B ( C )". The result is
    /// stored back and set as an environment variable.
    /// </summary>
    private void AddFeaturesFromSelectables(GTCreoApp app)
    {
        _psfKeySettings[_licenseKey] = _origLicEntry;
        var features = new List<string>();
        var licenses = _psfKeySettings[_licenseKey];
        
        foreach (var option in app.CproFeatures.Where(kvp => kvp.Key.EnabledConfig))
        {
          features.AddRange(option.Value.Split([' ', ','], StringSplitOptions.RemoveEmptyEntries).Where(x => 
              (!features.Contains(x + " ") || !features.Contains(" " + x))
              && (!licenses.Contains(x + " ") || !licenses.Contains(x))));
        }

        if (features.Count != 0)
        {
          if (licenses.EndsWith(')'))
          {
            int lastIndex = licenses.IndexOf(')');
            licenses = licenses.Insert(lastIndex, " " + String.Join(" ", features));
          }
          else
          {
            licenses = licenses + " ( " + String.Join(" ", features) + " )";
          }

          _psfKeySettings[_licenseKey] = licenses;
        }
        
        SetEnvironmentVariable(_licenseKey, _psfKeySettings[_licenseKey]);
    }

    /// <summary>
    /// Rotates trail backups in trailold: trail1.txt is copied to trail2.txt first, then
    /// trail.txt.1 to trail1.txt. Reversing the order would overwrite trail1.txt before it is
    /// saved. Each copy has its own try, so one failure does not block the other.
    /// </summary>
    private void BackupTrailFile(string trailDir)
    {
      var trailOld = GTFileUtil.PathCombine(trailDir, "trailold");
      var trail2 = GTFileUtil.PathCombine(trailOld, "trail2.txt");
      var trail1 = GTFileUtil.PathCombine(trailOld, "trail1.txt");
      var trail = GTFileUtil.PathCombine(trailDir, "trail.txt.1");

      try
      {
        if (!GTFileUtil.DirectoryExists(trailOld))
          Directory.CreateDirectory(trailOld);

        try
        {
          if (File.Exists(trail1))
            File.Copy(trail1, trail2, true);
        }
        catch (Exception e)
        {
          Logger.Debug(e);
          Logger.Info("Can not backup trail file {0}", trail1);
        }

        try
        {
          if (File.Exists(trail))
            File.Copy(trail, trail1, true);
        }
        catch (Exception e)
        {
          Logger.Debug(e);
          Logger.Info("Can not backup trail file {0}", trail);
        }
      }
      catch (Exception e)
      {
        Logger.Debug(e);
      }
    }

    /// <summary>
    /// The configured trail directory, resolved, wins; otherwise the working directory is used.
    /// </summary>
    private string CalculateTrailDir(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app)
    {
      return !prj.SysEnv.TrailDir.IsEmpty() ? ResolveSetting(prj.SysEnv.TrailDir) : app.WorkingDir;
    }

    /// <summary>
    /// Throws ERR-L1 when the key has no license entry or an empty one. Under education status it
    /// also requires the license context to accept the entry as an education or homework license,
    /// and otherwise throws a fatal error.
    /// </summary>
    private void CheckPsfFile(GTCreoLicenseContext licContext, string psf,
      GTLogStringBuilder logMessages = null)
    {
      if (!_psfKeySettings.TryGetValue(_licenseKey, out var licenseEntry))
      {
        logMessages?.AppendLine("No license in psf key " + psf);
        throw new GTValidationException("ERR-L1", "No license in psf key " + psf,
          GTErrorObject.GTSeverity.Error);
      }

      var license = licenseEntry;

      if (license.IsEmpty())
      {
        logMessages?.AppendLine("No license in psf key " + psf);
        throw new GTValidationException("ERR-L1", "No license in psf key " + psf,
          GTErrorObject.GTSeverity.Error);
      }

      if (!AppContext.AppStatus.Contains(GTAppStates.Education))
      {
        return;
      }

      licContext.InitEducationMode(license);

      if (licContext.CheckEducationLicenseContext())
      {
        return;
      }

      var msg = "Only education or homework licenses allowed in psf key " + psf;
      logMessages?.AppendLine(msg);
      throw new GTValidationException("ERR-L1", msg, GTErrorObject.GTSeverity.Fatal);
    }

    /// <summary>
    /// For each active key with a name, the first location holding the file is used, its psf read
    /// and its servers registered. Without synced keys that is the Creo bin folder. With synced
    /// keys the order is user, project, unit and standard folders, then the bin folder. A key found
    /// nowhere, or one that throws, is deactivated.
    /// </summary>
    private void FilterPsfFileList(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app, GTLogStringBuilder logMessages = null)
    {
      foreach (var psfKey in ((GTCreoProject)prj).PsfKeyList.Where(psfKey =>
                 psfKey?.Active == true && !psfKey.PsfKey.IsEmpty()))
      {
        try
        {
          if (prj.Prj.SutSyncProekeys != GTYesNo.Yes &&
              File.Exists(app.AppDefinition.GetPsfFile(psfKey.PsfKey)))
          {
            RequestLicServer(app.AppDefinition.GetPsfFile(psfKey.PsfKey), prj, app, logMessages);
            logMessages.AppendLine("\tUse Creo startkey " + psfKey.PsfKey + " from Creo bin folder");
            continue;
          }

          if (prj.Prj.SutSyncProekeys == GTYesNo.Yes &&
              File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetUserFolder(), psfKey.PsfKey)))
          {
            RequestLicServer(GTFileUtil.PathCombine(GTAppUtil.GetUserFolder(), psfKey.PsfKey), prj, app,
              logMessages);
            logMessages.AppendLine("\tUse Creo startkey " + psfKey.PsfKey + " from user folder");
            continue;
          }

          if (prj.Prj.SutSyncProekeys == GTYesNo.Yes && File.Exists(GTFileUtil.PathCombine(
                GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"),
                psfKey.PsfKey)))
          {
            RequestLicServer(
              GTFileUtil.PathCombine(
                GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"),
                psfKey.PsfKey), prj, app, logMessages);
            logMessages.AppendLine("\tUse Creo startkey " + psfKey.PsfKey + " from project folder");
            continue;
          }

          if (Globals.UseUnits())
          {
            bool usedPsfInUserConfig = false;
            // Every unit folder that holds the key registers it, not only the first.
            foreach (var unitFolder in GTAppUtil.GetCurrentUnitFolders("parametric")
                       .Where(unitFolder => prj.Prj.SutSyncProekeys == GTYesNo.Yes &&
                                            File.Exists(GTFileUtil.PathCombine(unitFolder, psfKey.PsfKey))))
            {
              RequestLicServer(GTFileUtil.PathCombine(unitFolder, psfKey.PsfKey), prj, app, logMessages);
              logMessages.AppendLine("\tUse Creo startkey " + psfKey.PsfKey + " from unit folder");
              usedPsfInUserConfig = true;
            }

            if (usedPsfInUserConfig)
            {
              continue;
            }
          }

          if (prj.Prj.SutSyncProekeys == GTYesNo.Yes &&
              File.Exists(GTFileUtil.PathCombine(
                GTAppUtil.GetStandardFolder("parametric"), psfKey.PsfKey)))
          {
            RequestLicServer(
              GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("parametric"),
                psfKey.PsfKey), prj, app, logMessages);
            logMessages.AppendLine("\tUse Creo startkey " + psfKey.PsfKey + " from standard folder");
            continue;
          }

          if (File.Exists(app.AppDefinition.GetPsfFile(psfKey.PsfKey)))
          {
            RequestLicServer(app.AppDefinition.GetPsfFile(psfKey.PsfKey), prj, app, logMessages);
            logMessages.AppendLine("\tUse Creo startkey " + psfKey.PsfKey + " from Creo bin folder");
            continue;
          }

          logMessages.AppendLine("\tCan not find Creo startkey " + psfKey.PsfKey);
          psfKey.Active = false;
        }
        catch
        {
          logMessages.AppendLine("\tCreo startkey not valid " + psfKey.PsfKey);
          psfKey.Active = false;
        }
      }
    }

    /// <summary>
    /// Returns the first language whose ISO three-letter codes contain the given name. When none
    /// match, First throws and English is used.
    /// </summary>
    private static string FindProeLang(string threeLetterIsoLanguageName)
    {
      var values = Enum.GetValues(typeof(GTCreoLangId));
      try
      {
        return values.Cast<GTCreoLangId>()
          .First(val => val.GetIsoThreeLetterCode().Contains(threeLetterIsoLanguageName)).GetStringAttribute();
      }
      catch
      {
        return GTCreoLangId.English.GetStringAttribute();
      }
    }

    /// <summary>
    /// Uses the project key, falling back to the system standard key, and returns empty when both
    /// are empty and the list is too. A name without ".psf" is replaced by the user's last used
    /// key. With synced keys, a file in the project folder wins over GetPsfFile. With a key list,
    /// the result is empty unless the file exists and its name is in the list (a case-sensitive
    /// match).
    /// </summary>
    private static string GetPsfKey(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app)
    {
        if (prj.Prj.TxtProeKey.IsEmpty() && prj.SysEnv.ProeStdKey.IsEmpty() &&
          ((GTCreoProject)prj).PsfKeyList.Count == 0)
          return string.Empty;
        
        var psf = prj.Prj.TxtProeKey.IsEmpty() ? app.ResolveSetting(prj.SysEnv.ProeStdKey) : app.ResolveSetting(prj.Prj.TxtProeKey);
        var usedPsfKeys = ((GTCreoProject)prj).PsfKeyList;
        if (!psf.EndsWith(".psf"))
        {
          psf = SearchLastKeyUsedFromUser(prj, usedPsfKeys, psf);
        }
        // An empty result, or several keys and a name still without the extension, tries the last
        // used key again.
        if(psf.IsEmpty() || (usedPsfKeys.Count > 1 && !psf.EndsWith(".psf")))
        {
          psf = SearchLastKeyUsedFromUser(prj, usedPsfKeys, psf);
        }

        if (psf.IsEmpty())
        {
          return string.Empty;
        }

        var currShowsNotificationVer = new GTCreoNewStrategy().ConvertToComparableVersion("10.0.2.0");
        var showNotification = prj.Prj.SutSyncProekeys == GTYesNo.Yes && (app.AppDefinition.GetComparableVersion() >= currShowsNotificationVer);

        var psfFile = prj.Prj.SutSyncProekeys == GTYesNo.Yes && File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"), psf))
          ? GTFileUtil.PathCombine(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"), psf) 
          : app.AppDefinition.GetPsfFile(psf, showNotification);
        
        if (usedPsfKeys.Count > 0)
        {
          if (!File.Exists(psfFile))
          {
            return string.Empty;
          }

          try
          {
            if (!usedPsfKeys.Select(x => x.PsfKey).Contains(Path.GetFileName(psf)))
            {
              return string.Empty;
            }
          }
          catch
          {
            return string.Empty;
          }
        }

        return psfFile;
    }

    /// <summary>
    /// Returns null instead of a path when the file does not exist.
    /// </summary>
    private string GetValidatedPsfPath(string folder, string psfFile)
    {
        var path = GTFileUtil.PathCombine(folder, psfFile);
        if (!File.Exists(path))
        {
            return null;
        }

        return path;
    }

    /// <summary>
    /// Drops parentheses and splits on commas and spaces, so "( C, D )" gives [C, D].
    /// </summary>
    private List<string> ParseLicenses(string licenses)
    {
      return licenses.Replace("(", "").Replace(")", "").Trim().Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    /// <summary>
    /// A directory path reads nothing and leaves _origLicEntry unchanged. For each ENV= line, "+="
    /// appends to the current process value with ';' and "-=" prepends. Example: PATH "X" with
    /// "PATH+=Y" becomes "X;Y" in the environment, while only "Y" is stored in _psfKeySettings.
    /// </summary>
    private void ReadPsfFile(string psfFile, GTLogStringBuilder logMessages)
    {
      if (File.GetAttributes(psfFile).HasFlag(FileAttributes.Directory))
      {
        return;
      }
        
      logMessages?.AppendLine("Start analyzing psf key " + psfFile);
      var lines = ReadPsfFile(psfFile).Where(line => line.StartsWith("ENV=")).Select(line => line.Substring(4));

      // Parse entries inside the psf file line by line
      foreach (var line in lines)
      {
        string[] records;
        string result;
        if (line.Contains("+="))
        {
          records = line.Split(new[] { "+=" }, StringSplitOptions.RemoveEmptyEntries);
          var toAppend = records.Length == 1 ? string.Empty : records[1].Trim();
          result = Process.StartInfo.EnvironmentVariables.ContainsKey(records[0])
            ? Process.StartInfo.EnvironmentVariables[records[0]] + ";" + toAppend
            : toAppend;
          _psfKeySettings[records[0]] = toAppend;
        }
        else if (line.Contains("-="))
        {
          records = line.Split(new[] { "-=" }, StringSplitOptions.RemoveEmptyEntries);
          var toAppend = records.Length == 1 ? string.Empty : records[1].Trim();
          result = Process.StartInfo.EnvironmentVariables.ContainsKey(records[0])
            ? toAppend + ";" + Process.StartInfo.EnvironmentVariables[records[0]]
            : toAppend;
          _psfKeySettings[records[0]] = toAppend;
        }
        else
        {
          // The split is on every "=", so "A=b=c" stores only "b" for A; a line without a value
          // stores an empty string.
          records = line.Split(new[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
          var str = records.Length == 1 ? string.Empty : records[1].Trim();
          result = str;
          _psfKeySettings[records[0]] = str;
        }
        logMessages?.AppendLine("\tSet " + records[0] + " " + result);
        Process.StartInfo.EnvironmentVariables[records[0]] = result;
      }

      // The dictionary indexer throws when no file read so far supplied the license entry.
      _origLicEntry = _psfKeySettings[_licenseKey];
      logMessages?.AppendLine("Finished analyzing psf key");
    }

    /// <summary>
    /// Retries a failed read after a 10 ms pause. Retry counts 0 to 10 give 11 attempts before the
    /// last exception is rethrown.
    /// </summary>
    private static IEnumerable<string> ReadPsfFile(string psfFile, int retry = 0)
    {
      try
      {
        return GTFileUtil.ReadNonBlocking(psfFile, Encoding.ASCII);
      }
      catch
      {
        Thread.Sleep(10);
        if (retry == 10)
          throw;
        retry++;
        return ReadPsfFile(psfFile, retry);
      }
    }

    /// <summary>
    /// Parses the license entry, picks the servers, throws ERR-L8 when none result, and sets the
    /// server variable for the process.
    /// </summary>
    private void RequestLicenses(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app, GTLogStringBuilder logMessages = null)
    {
      EvaluateLicenseSettings(app);
      ValidateLicSetting(app, prj.Prj.PtcDefaultLicServer, logMessages);

      if (app.LicServers.IsEmpty())
      {
        logMessages?.AppendLine("ERROR: No License server defined.");
        throw new GTValidationException("ERR-L8", "License server is blocked, no license defined.",
          GTErrorObject.GTSeverity.Error);
      }

      SetEnvironmentVariable(PtcDLicenseFile, app.LicServers, logMessages);
    }

    /// <summary>
    /// Reads the psf again with a log that is thrown away, then sends one license-context message
    /// per ';'-separated server, so "s1;s2" sends two.
    /// </summary>
    private void RequestLicServer(string psfKey, IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs,
      GTCreoLicenseContext> prj,
      GTCreoApp app, GTLogStringBuilder logMessages = null)
    {
      ReadPsfFile(psfKey, new GTLogStringBuilder());
      RequestLicenses(prj, app, logMessages);

      foreach (var server in app.LicServers.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
      {
        GTMessenger.Send(new GTAddPtcLicenseContextMessage(server, app.BaseLics, app.Features,
          app.AppDefinition.Strategy.GetPfPlStatus(), app.GetLicResFile(), prj.SysEnv.TimeoutFlexServer.AsMilliseconds()));
      }
    }

    /// <summary>
    /// The "txtProeKey" customization holds a KeyId. When the matching key differs from psf
    /// (ignoring case), it is put into the model and its name returned. The same key, no match or
    /// any failure yields an empty string.
    /// </summary>
    private static string SearchLastKeyUsedFromUser(
      IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      List<GTPsfKeyUsageDto> psfKeyList, string psf)
    {
      try
      {
        var customContent = prj.Customizations.First(x => x.Key == "txtProeKey");
        var lastUsedkey =
          psfKeyList.FirstOrDefault(x => x.KeyId == long.Parse(customContent.Value));
        if (lastUsedkey == null)
          return string.Empty;
        if (!string.Equals(psf, lastUsedkey.PsfKey, StringComparison.OrdinalIgnoreCase))
        {
          ((GTCreoProject)prj).SetPsfKeyInModel(lastUsedkey);
          return lastUsedkey.PsfKey;
        }
      }
      catch
      {
        // ignored
      }

      return string.Empty;
    }

    /// <summary>
    /// Only searches for synced keys and a non-empty name. The order is both user folder variants,
    /// the project folder, the standard folder, then unit folders from last to first. Last comes
    /// GetPsfFile, with the notification flag set for app versions from 10.0.2.0.
    /// </summary>
    private string SearchPsfKey(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app, string psf)
    {
      if (prj.Prj.SutSyncProekeys != GTYesNo.Yes)
      {
        return psf;
      }

      if (psf.IsEmpty())
      {
        return psf;
      }

      var psfKey = Path.GetFileName(psf) ?? throw new GTValidationException("ERR-6", "Psf key not given",
                                                                    GTErrorObject.GTSeverity.Error);
      
      string[] paths = 
      {
        GTAppUtil.GetUserFolder(),
        GTAppUtil.GetUserFolder(true),
        GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"),
        GTAppUtil.GetStandardFolder("parametric")
      };
      foreach (var path in paths)
      {
        psf = GetValidatedPsfPath(path, psfKey);
        if(!psf.IsEmpty())
        {
          return psf;
        }
      }
      
      if (Globals.UseUnits())
      {
        foreach (var unitFolder in GTAppUtil.GetCurrentUnitFolders("parametric").Reverse())
        {
          psf = GetValidatedPsfPath(unitFolder, psfKey);
          if(!psf.IsEmpty())
          {
            return psf;
          }
        }
      }

      var showNotification = new GTCreoNewStrategy().ConvertToComparableVersion("10.0.2.0");
      return app.AppDefinition.GetPsfFile(psfKey, app.AppDefinition.GetComparableVersion() >= showNotification);
    }

    private void SetCreoEnvVariables(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app, GTLogStringBuilder logMessages = null)
    {
      // An existing PRO_MACHINE_TYPE is kept; otherwise "x86e_win64" is used, and the same value
      // also goes into MC.
      var machineType = Process.StartInfo.EnvironmentVariables.ContainsKey("PRO_MACHINE_TYPE")
        ? Process.StartInfo.EnvironmentVariables["PRO_MACHINE_TYPE"]
        : "x86e_win64";

      if (prj.SysEnv.UseAltPath == GTYesNo.Yes && !prj.SysEnv.AltPath.IsEmpty())
      {
        SetEnvironmentVariable("PTC_CREO_ALT_SETTINGS_PATH", prj.SysEnv.AltPath, logMessages);
      }
      
      var splitStrategyVersion = new GTCreoNewStrategy().ConvertToComparableVersion("10.0.2.0");
      if (prj.Prj.SutSyncProekeys == GTYesNo.Yes && app.AppDefinition.GetComparableVersion() >= splitStrategyVersion)
      {
        SetEnvironmentVariable("USES_TEMP_PSF_LOCATION", "true", logMessages);
      }
      
      
      SetEnvironmentVariable("PRO_MACHINE_TYPE", machineType, logMessages);
      SetEnvironmentVariable("CREOAPP_DIRECTORY", app.AppDefinition.GetInstallDir(), logMessages);
      SetEnvironmentVariable("MC", machineType, logMessages);
      SetEnvironmentVariable("PROE_USER_DIR", prj.Prj.TxtProeUserDir, logMessages);
      SetEnvironmentVariable("PROE_STD_KEY", prj.Prj.TxtProeKey, logMessages);
      SetEnvironmentVariable("PROE_DIR", app.AppDefinition.GetInstallDir(), logMessages);
      SetEnvironmentVariable("CREO_COMMON_FILES", app.AppDefinition.CommonFilesLocation, logMessages);
      SetEnvironmentVariable("PRO_DIRECTORY", app.AppDefinition.CommonFilesLocation, logMessages);
      SetEnvironmentVariable("GARDENOR_TRAIL_DIR", CalculateTrailDir(prj, app), logMessages);
      SetEnvironmentVariable("GARDENOR_PLOT_CONFIG_DIR", prj.SysEnv.PlotConfigDir, logMessages);
      SetEnvironmentVariable("GARDENOR_PLOT_FILE_DIR", prj.SysEnv.PlotFileDir, logMessages);
      SetEnvironmentVariable("GARDENOR_WCSRVNAME", prj.Prj.SutWcSrvName, logMessages);
      SetEnvironmentVariable("GARDENOR_WCCONTEXT", prj.Prj.SutWcContext, logMessages);
      SetEnvironmentVariable("GARDENOR_WCWS", prj.Prj.SutWcWs, logMessages);
      SetEnvironmentVariable("GARDENOR_WCCONTEXTTYPE", ((int)prj.Prj.SutWcContextType).ToString(), logMessages);
      SetEnvironmentVariable("GARDENOR_WCSRVURL", prj.Prj.SutWcSrvUrl, logMessages);
      SetEnvironmentVariable("GARDENOR_USER_LW", prj.SysEnv.StandardSystemEnvs.UserLw, logMessages);
      SetEnvironmentVariable("GARDENOR_NET_LW", prj.SysEnv.StandardSystemEnvs.StoolsLw, logMessages);

      // The gardenor:licTimeout argument is used only within 1000 to 60000. An unparsable value
      // gives 0 and falls back to 10000, so "5000" stays 5000 and "90000" becomes 10000.
      var timeout = 10000;
      if (AppContext.CmdArgs.TryGetValue("gardenor:licTimeout", out var t))
      {
        Int32.TryParse(t, out var to);
        timeout = to is < 1000 or > 60000 ? timeout : to;
      }

      SetEnvironmentVariable("GT_LIC_TIMEOUT", timeout.ToString(), logMessages);
      SetEnvironmentVariable("GARDENOR_TRAIL_DIR_ESCAPED", app.ResolveSetting(CalculateTrailDir(prj, app)), logMessages);
      SetEnvironmentVariable("GARDENOR_PLOT_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.PlotConfigDir), logMessages);
      SetEnvironmentVariable("GARDENOR_PLOT_FILE_DIR", prj.SysEnv.PlotFileDir, logMessages);
      
      // PTC_WF_ROOT sets both PTC_WF_ROOT and CREO_AGENT_HOME; without it only a note is written,
      // to the log builder when one is given.
      if (!prj.Prj.PtcWfRoot.IsEmpty())
      {
        SetEnvironmentVariable("PTC_WF_ROOT", prj.Prj.PtcWfRoot, logMessages);
        SetEnvironmentVariable("CREO_AGENT_HOME", prj.Prj.PtcWfRoot, logMessages);
      }
      else if (logMessages != null)
      {
        logMessages.AppendLine("\tPTC_WF_ROOT is not set. CREO_AGENT_HOME will be set to %APPDATA%/PTC/Creo/Platform/<CPA_Version>");
      }
      else
      {
        Logger.Info(
          "PTC_WF_ROOT is not set. CREO_AGENT_HOME will be set to %APPDATA%/PTC/Creo/Platform/<CPA_Version>");
      }

      if (prj.Prj.PtcWfCache.IsEmpty())
      {
        return;
      }

      // A full path is used as written; otherwise %PTC_WF_ROOT% is replaced, so "%PTC_WF_ROOT%\c"
      // with root "D:\w" becomes "D:\w\c".
      if (GTFileUtil.IsFullPath(prj.Prj.PtcWfCache))
      {
        SetEnvironmentVariable("PTC_WF_CACHE", prj.Prj.PtcWfCache, logMessages);
      }
      else if (!prj.Prj.PtcWfCache.IsEmpty())
      {
        SetEnvironmentVariable("PTC_WF_CACHE", prj.Prj.PtcWfCache.Replace("%PTC_WF_ROOT%", prj.Prj.PtcWfRoot), logMessages);
      }
      else
      {
        SetEnvironmentVariable("PTC_WF_CACHE",
          GTFileUtil.PathCombine(prj.Prj.PtcWfRoot, "Cache"), logMessages);
      }
    }

    /// <summary>
    /// Sets release, date code, admin, telemetry and update-notification variables.
    /// CREO_MOR_NOTIFY_DISABLE is "true" unless notifications are switched on.
    /// </summary>
    private void SetCreoVariables(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app, GTLogStringBuilder logMessages = null)
    {
      SetEnvironmentVariable("GARDENOR_MC", prj.SysEnv.McConfig, logMessages);
      SetEnvironmentVariable("GARDENOR_PROERELEASE", app.AppDefinition.GetProeRelease(), logMessages);
      SetEnvironmentVariable("GARDENOR_PROEDATECODE", app.AppDefinition.GetVersion(), logMessages);
      SetEnvironmentVariable("GTFC_ADMIN", UserContext.UserRights.IsGtfcAdmin ? "1" : "0", logMessages);
      SetEnvironmentVariable("GT_TELEMETRY", StarterContext.GardeNorStati?.Contains(GTGardenorStatus.Telemetry) ?? false ? "1" : "0");
      SetEnvironmentVariable("CREO_MOR_NOTIFY_DISABLE", prj.SysEnv.ShowNewVersionNotification != GTYesNo.Yes ? "true" : "false", logMessages);
    }

    /// <summary>
    /// Order of the validation-time environment: project and alias settings, then the project name
    /// and system values, then Creo values, then global and project variables. Later entries
    /// override earlier ones with the same name.
    /// </summary>
    private void SetEnvironmentVariables(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
      GTCreoApp app, GTLogStringBuilder logMessages)
    {
      SetEnvsFromPrj(prj.Prj, logMessages);
      SetEnvsUserAlias(logMessages);

      SetEnvironmentVariable("GARDENOR_PROJECT_NAME", prj.Prj.TxtProjectName, logMessages);

      SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, "parametric", logMessages);
      SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR", prj.SysEnv.UserConfigDir, logMessages);
      SetEnvironmentVariable("GARDENOR_USER_CONFIG_DIR_ESCAPED", app.ResolveSetting(prj.SysEnv.UserConfigDir),
        logMessages);

      SetCreoVariables(prj, app, logMessages);

      AddGlobalAndProjectEnvVariables(prj.Prj.IntProjectId, prj, app, logMessages);
    }

    /// <summary>
    /// Uses reflection over the DTO's public properties; null values become empty strings. Any
    /// exception is logged only at debug level, and the properties copied before it remain.
    /// </summary>
    private void SetPropertiesFromPrjToProcess(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj)
    {
        try
        {
            foreach (var propertyInfo in prj.Prj.GetType().GetProperties())
            {
                Process.StartInfo.Environment[propertyInfo.Name] = propertyInfo.GetValue(prj.Prj, null)?.ToString() ?? "";
            }
        }
        catch (Exception e)
        {
            Logger.Debug(e);
        }
    }

    /// <summary>
    /// A missing or zero default server takes the servers from the psf settings; the indexer throws
    /// if the psf lacked them. Otherwise the database entry is used, and an empty or locked server
    /// throws ERR-L9.
    /// </summary>
    private void ValidateLicSetting(GTCreoApp app, long? defaultLicServer, GTLogStringBuilder logMessages = null)
    {
      if (defaultLicServer is null or 0L)
      {
        logMessages?.AppendLine("Using license server from PSF File");
        app.LicServers = _psfKeySettings[PtcDLicenseFile];
        return;
      }
      
      var licSrv = new GTCreoDatabase().GetPtcLicServerById(defaultLicServer);

      if (!licSrv.CreoLicServer.IsEmpty() && !licSrv.Locked)
      {
        app.LicServers = licSrv.CreoLicServer;
      }
      else
      {
        logMessages?.AppendLine("ERROR: License server is blocked or empty, no license server defined.");
        throw new GTValidationException("ERR-L9", "License server is blocked, no license defined.",
          GTErrorObject.GTSeverity.Error);
      }
    }
}
