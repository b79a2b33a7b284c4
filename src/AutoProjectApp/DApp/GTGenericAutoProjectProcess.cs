/*
 * Runs an external application as a named process task. OnDoValidate lets the subclass configure
 * first, then sets and logs the project, system and global environment variables. OnBeforeDo picks
 * the working directory, sets the same variables again without logging and resolves them. OnDo
 * writes a temporary batch file that calls the app's executable, tidies PATH, starts the process
 * and announces the start with a message. Id and LicenseContext are protected fields that these
 * later steps read.
 */
using System;
using System.Linq;
using GARDENOR.Shared.DApp.Generic.ConfigTasks;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace AutoProjectApp.DApp;

public abstract class GTGenericAutoProjectProcess<A, P, S, M, Lc> : GARDENOR.Shared.DApp.Generic.GTGenericProcessTask<A, P, S, M, Lc>
    where A : class, IGTApp<P, S, M, Lc>
    where P : class, IGTProjectConfiguration
    where S : class, Database.Model.Templates.System.IGTHasStandardSystemEnvs
    where M : class, IGTViewModelHandler
    where Lc : GTAbstractLicenseContext
{
    private readonly string _name;
    protected long Id;
    protected Lc LicenseContext;

    /// <summary>
    /// One directory serves as the project, data and application folder alike, while _name labels
    /// the log lines, the project-name variable and the progress text.
    /// </summary>
    protected GTGenericAutoProjectProcess(string applicationDir, string name)
    {
        ProjectDir = applicationDir;
        DataFolder = applicationDir;
        ApplicationFolder = applicationDir;
        _name = name;
    }

    protected abstract void Configure(IGTBasicProject<P, S, Lc> prj, A app);

    protected override void OnDoValidate(IGTBasicProject<P, S, Lc> prj, A app)
    {
        // Configure runs before any variable is set, so anything the subclass sets up there is in
        // place for the calls below.
        Configure(prj, app);

        var sb = new GARDENOR.Shared.Logging.GTLogStringBuilder();
        sb.AppendLine("**********");
        sb.AppendLine($"\tStart configure {_name} process environment");

        SetEnvsFromPrj(prj.Prj, sb);
        SetEnvsUserAlias(sb);

        SetEnvironmentVariable("GARDENOR_PROJECT_NAME", _name, sb);
        SetEnvironmentVariable("GARDENOR_PROJECT_DIR", GTAppUtil.GetProjectFolder(ApplicationFolder, ApplicationFolder), sb);
        SetEnvironmentVariable("GARDENOR_PROJECT_DIR_NAME", ApplicationFolder, sb);

        SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, ApplicationFolder, sb);

        AddGlobalAndProjectEnvVariables(Id, prj, app, sb);
    }

    public override void OnBeforeDo(IGTBasicProject<P, S, Lc> prj, A app)
    {
        // In debug mode the process starts in LogConfigDir instead of the app's execution
        // directory.
        Process.StartInfo.WorkingDirectory = prj.IsDebug ? LogConfigDir : app.GetExecutionDir();

        OnBeforeDo();

        // no output needed already logged in OnDoValidate
        SetEnvsFromPrj(prj.Prj, null);
        SetEnvsUserAlias(null);
        SetSutEnvVariables(prj, prj.SysEnv.StandardSystemEnvs, app, ApplicationFolder, null);
        AddGlobalAndProjectEnvVariables(Id, prj, app, null);

        // Resolution runs last so it sees every variable set above.
        ResolveEnvVariables();
    }

    public override void OnDo(IGTBasicProject<P, S, Lc> prj, A app)
    {
        prj.SendProgressDetail($"Starting {_name}");

        var batchFile = GTAppUtil.GetRandomBatchFile();

        // A GTHasNoValidLicenseException from any step here ends the method quietly, skipping the
        // start message and the started log line.
        try
        {
            var startBehavior = new GTStartBehavior<Lc>(Id, LicenseContext, null, batchFile, "pview.exe",
                GTAppStates.CreoViewFound, "", prj.SendProgressDetail, false, 50000, 1);
            var executionDir = app.GetExecutionDir();

            Logger.Info("Working directory: {0}", executionDir);
            Logger.Debug("Start batch : {0}", batchFile);

            // Each backslash is doubled before the path goes into the batch file, so
            // C:\Users\x\log becomes C:\\Users\\x\\log.
            var homeDir = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), Shared.GTAbstractGlobals.LogfileName).Replace("\\", "\\\\");
            var projectDir = GTAppUtil.GetProjectFolder(ApplicationFolder, ApplicationFolder);
            var standardDir = GTAppUtil.GetStandardFolder(ApplicationFolder);

            // Unit folders are listed only when units are in use, and the group folder only with
            // the extended license; otherwise each is empty.
            var unitDir = Globals.UseUnits()
                ? GTAppUtil.GetCurrentUnitFolders(ApplicationFolder).ToList()
                : new System.Collections.Generic.List<string>(0);

            var groupDir = Globals.HasAdvExtLic ? GTAppUtil.GetCurrentUserFolder(ApplicationFolder) : string.Empty;

            // %* passes every argument of the batch file on to the executable.
            var startCmd = $"call \"{app.GetExecutionFile()}\" %*";

            WriteBatchFile(false, executionDir, batchFile, startCmd, homeDir, projectDir, standardDir, unitDir,
                groupDir, string.Empty, _name, false);

            // Empty PATH entries are collapsed and trailing separators dropped, so a;;b; becomes
            // a;b.
            Process.StartInfo.EnvironmentVariables["PATH"] =
                Process.StartInfo.EnvironmentVariables["PATH"].Replace(";;", ";").TrimEnd(';');

            Process.Start(startBehavior, prj.StarterLicenseContext, false);

            GTMessenger.Send(new GTProjectStartMessage(Id, GARDENOR.Shared.DApp.Generic.GTProjectType.AutoProject, prj.CurrentSelectedPrjGroup.GetValueOrDefault()));

            Logger.Info($" {_name} started");
        }
        catch (GTHasNoValidLicenseException)
        {
            // nothing to do here
        }
    }
}
