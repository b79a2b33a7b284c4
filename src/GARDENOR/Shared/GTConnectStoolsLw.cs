/*
 * Maps a network share to a drive letter by running net.exe, driven by system environment
 * settings. ConnectStoolsLw and ConnectUserLw each read their own enable flag, UNC path, drive
 * letter and persistence setting, then hand them to DoConnect. DoConnect checks the path before
 * calling ConnectLw. ConnectLw asks WNetGetConnection what the letter is mapped to now, and then
 * runs "net use /DELETE" and "net use" as needed. Every net.exe process gets extra environment
 * variables taken from the SUT database for the current units. Failures are logged rather than
 * thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using NLog;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared;

using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.ValidationContext;

internal class GTConnectStoolsLw
{
    /// <summary>
    /// Full path to net.exe in the Windows system directory, used as FileName for every child
    /// process.
    /// </summary>
    private static readonly string NetExe = GTFileUtil.PathCombine(new[] { Environment.SystemDirectory, "net.exe" });

    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    /// <summary>
    /// The contexts are resolved on first property access, so creating this class does not load
    /// them.
    /// </summary>
    private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

    private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

    /// <summary>
    /// Win32 call that fills remoteName with the remote path mapped to the local device name; it
    /// returns 0 on success, and length is the buffer size in characters.
    /// </summary>
    [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", SetLastError = true)]
    private static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPWStr)] string localName,
        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder remoteName,
        ref int length);

    private GTGlobals Globals => _globalsLazy.Value;

    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    protected GTUserDatabaseContext USerDbContext => _userDbContextLazy.Value;

    private GTValidationContext ValidationContext => _validationContextLazy.Value;

    public void ConnectStoolsLw()
    {
        // If GetSysEnv returns null, the null-conditional makes the comparison false and the
        // mapping counts as disabled. The calls below repeat GetSysEnv without a null check.
        if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>()?.StoolsLwMapping == GTYesNo.Yes)
        {
            Logger.Info("Start connecting net share...");
            var unc = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().StoolsLwPath;
            var lw = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().StoolsLw;
            var persistent = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().PersistentStoolsLws;
            Logger.Info("UNC {0}", unc);
            Logger.Info("Drive letter {0}", lw);
            Logger.Info("Persistent {0}", persistent == GTYesNo.Yes ? "yes" : "no");
            DoConnect(unc, lw, persistent);
            Logger.Info("Finished connecting net share...");
            return;
        }

        Logger.Info("Connecting net share disabled");
    }

    public void ConnectUserLw()
    {
        // Same flow as ConnectStoolsLw, but it uses the user-server settings.
        if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>()?.UserLwMapping == GTYesNo.Yes)
        {
            Logger.Info("Start connecting user server...");
            var unc = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().UserServer;
            var lw = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().UserLw;
            Logger.Info("UNC {0}", unc);
            Logger.Info("Drive letter {0}", lw);
            var persistent = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().PersistentUserLws;
            Logger.Info("Persistent {0}", persistent == GTYesNo.Yes ? "yes" : "no");
            DoConnect(unc, lw, persistent);
            Logger.Info("Finished connecting user server...");
            return;
        }

        Logger.Info("Connecting user server disabled");
    }

    private bool CheckUncPath(string newUnc, string lw)
    {
        var remoteName = new StringBuilder(512);
        var length = remoteName.Capacity;
        // True only when the letter is mapped and its remote path equals newUnc, ignoring case and
        // surrounding whitespace. For example, Z: mapped to "\\srv\share" matches a configured
        // "\\SRV\Share ". newUnc is compared as given, without expanding environment variables.
        return WNetGetConnection(lw, remoteName, ref length) == 0 &&
               string.Equals(remoteName.ToString().Trim(), newUnc.Trim(), StringComparison.CurrentCultureIgnoreCase);
    }

    private void Connect(string unc, string lw, GTYesNo persistent)
    {
        Logger.Info("Connecting net drives");
        // An existing directory is only logged; the mapping still goes ahead.
        if (GTFileUtil.DirectoryExists(lw))
        {
            Logger.Info("Connecting drive {0} already exists", lw);
        }

        var persistentArg = persistent == GTYesNo.Yes ? "/PERSISTENT:YES" : "/PERSISTENT:NO";
        Logger.Info("Connecting net share enabled");
        // Expands %VAR% references and strips trailing backslashes. With SRV set to "\\host",
        // "%SRV%\tools\" becomes "\\host\tools".
        var path = Environment.ExpandEnvironmentVariables(unc).TrimEnd('\\');
        Logger.Info("Connection Settings: Path: {0} drive letter {1} Persistent {2}", path, lw, persistent == GTYesNo.Yes ? "yes" : "no");
        // This string is only logged; the real arguments go through ArgumentList, which quotes
        // each element separately.
        var command = $"use {persistentArg} {lw} \"{path}\" /Y";
        Logger.Debug("command: net.exe {0}", command);
        using (var process = new Process())
        {
            process.StartInfo.ArgumentList.Add("use");
            process.StartInfo.ArgumentList.Add(persistentArg);
            // A null drive letter is passed as an empty argument.
            process.StartInfo.ArgumentList.Add(lw ?? "");
            process.StartInfo.ArgumentList.Add(path);
            process.StartInfo.ArgumentList.Add("/Y");
            // The database-defined variables must be added before Start so that net.exe inherits
            // them.
            SetEnvVariables(process);
            process.StartInfo.WorkingDirectory = GTAppUtil.GetUserHome();
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.FileName = NetExe;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.Start();
            // The exit code is only logged. ConnectLw judges success afterwards by checking
            // whether the drive is listed.
            var output = process.StandardOutput.ReadToEnd();
            Logger.Info("Process: {0}", output.Trim());
            process.WaitForExit();
            Logger.Info("Exit Code: {0}", process.ExitCode);
        }
    }

    private void ConnectLw(string unc, string lw, GTYesNo persistent)
    {
        try
        {
            // No mapping, or a mapping to a different path: the old mapping is removed before the
            // letter is mapped again.
            if (!CheckUncPath(unc, lw))
            {
                Disconnect(lw);
                Connect(unc, lw, persistent);
            }
            else
            {
                // Same path already mapped and the drive visible: nothing to do. This early return
                // also skips the final check below.
                if (IsDriveExists(lw))
                {
                    Logger.Info("Net share already exists.");
                    return;
                }

                Connect(unc, lw, persistent);
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the net.exe runs are logged at debug level only, then the drive
            // check below still runs.
            Logger.Debug(ex);
        }

        // A missing drive after the attempt is reported as an error but not thrown.
        if (!IsDriveExists(lw))
        {
            Logger.Error("Can not connect " + lw + ". Please check permissions and unc path " + unc);
        }
    }

    private void Disconnect(string lw)
    {
        Logger.Info("Start disconnecting old net share.");
        try
        {
            using (var process = new Process())
            {
                process.StartInfo.ArgumentList.Add("use");
                // /Y answers net.exe's confirmation prompt, so removal does not wait for input.
                process.StartInfo.ArgumentList.Add("/DELETE");
                process.StartInfo.ArgumentList.Add(lw ?? "");
                process.StartInfo.ArgumentList.Add("/Y");
                SetEnvVariables(process);
                process.StartInfo.WorkingDirectory = GTAppUtil.GetTempFolder();
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.FileName = NetExe;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                var output = process.StandardOutput.ReadToEnd();
                Logger.Info("Process: {0}", output.Trim());
                process.WaitForExit();
                Logger.Info("Exit Code: {0}", process.ExitCode);
                Logger.Info("Finished disconnecting old net share.");
            }
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }

        // If nothing was mapped on the letter beforehand, the drive is absent here and no error is
        // logged.
        if (IsDriveExists(lw))
        {
            Logger.Error("Can not disconnect " + lw + ".");
        }
    }

    private void DoConnect(string unc, string lw, GTYesNo persistent)
    {
        // An empty UNC stops the connect before any net.exe call.
        if (GTExtensions.IsEmpty(unc))
        {
            Logger.Info("Connection Settings: Path: {0} drive letter {1} Persistent {2}", unc, lw, persistent == GTYesNo.Yes ? "yes" : "no");
            Logger.Info("No UNC path given. Aborting net share connect.");
            return;
        }

        // Paths containing % are expanded only in Connect, so the host and directory checks are
        // skipped for them.
        if (!unc.Contains("%"))
        {
            // "\\host\share\dir" splits into ["host", "share", "dir"], so parts[0] is the host
            // name.
            var parts = unc.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                Logger.Info("Connection Settings: Path: {0} drive letter {1} Persistent {2}", unc, lw, persistent == GTYesNo.Yes ? "yes" : "no");
                Logger.Info("No valid UNC path given. Aborting net share connect.");
                return;
            }

            if (!GTDriveUtil.HostExists(parts[0]))
            {
                Logger.Info("Connection Settings: Path: {0} drive letter {1} Persistent {2}", unc, lw, persistent == GTYesNo.Yes ? "yes" : "no");
                Logger.Info("Host not reachable. Aborting net share connect.");
                return;
            }

            // The raw, unexpanded UNC must exist as a directory before mapping.
            if (!GTFileUtil.DirectoryExists(unc))
            {
                Logger.Info("Connection Settings: Path: {0} drive letter {1} Persistent {2}", unc, lw, persistent == GTYesNo.Yes ? "yes" : "no");
                Logger.Info("Path does not exists. Aborting net share connect.");
                return;
            }
        }

        ConnectLw(unc, lw, persistent);
    }

    private bool IsDriveExists(string driveLetterWithColon)
    {
        // DriveInfo names look like "Z:\", so the argument must be in the form "Z:". The
        // comparison is case-sensitive, so "z:" does not match.
        return Array.Exists(DriveInfo.GetDrives(), x => x.Name == driveLetterWithColon + "\\");
    }

    private void SetEnvVariables(Process process)
    {
        // All rows are loaded once, then filtered for each current unit by its system env id.
        var systemEnvAdds = SutDbContext.Db.GetAllSystemEnvAdd();
        foreach (var unit in Globals.CurrentUnits)
        {
            // Exceptions are swallowed for each unit, so a failing unit does not stop the others
            // from adding variables.
            try
            {
                foreach (var envAdd in systemEnvAdds.Where(x => x.IntSystemEnvId == unit.Unit.IntSysEnvId).ToList())
                {
                    // A null value becomes an empty string; a later row with the same name
                    // overwrites an earlier one.
                    process.StartInfo.EnvironmentVariables[envAdd.TxtParam] = envAdd.TxtParamValue ?? "";
                }
            }
            catch
            {
            }
        }
    }
}
