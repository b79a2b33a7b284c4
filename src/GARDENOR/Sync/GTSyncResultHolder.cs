/*
 * Collects per-file sync results sent over the messenger, sorts them into error, warning and
 * success collections the UI binds to, and rebuilds a summary tooltip for each collection whenever
 * it changes. The constructor registers three handlers: one adds a result, one clears everything,
 * and one runs when a sync finishes. Adding and clearing run under one static lock. When a sync
 * finishes and the system setting allows it, the three counts are written to a per-machine log
 * file on the main sync server.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Database.Model.Templates.System;
using NLog;
using PostSharp.Patterns.Model;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Sync.Result;
using Shared.Util;
using Shared.ViewModel;

#endregion

namespace GARDENOR.Sync;

/// <summary>
/// With ExcludeExplicitProperties set, change notifications come from the attribute for the
/// auto-properties below, so assigning a tooltip string or replacing a list reaches bound controls
/// without hand-written notify code.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTSyncResultHolder : GTBindableBaseNoValidation
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTSyncResultHolder).ToString());
    /// <summary>
    /// Static, so every instance shares one lock: result additions and clears from any holder are
    /// serialized against each other.
    /// </summary>
    private static readonly object Sync = new();

    /// <summary>
    /// The handlers are only registered here, so a holder receives nothing until it has been
    /// constructed.
    /// </summary>
    public GTSyncResultHolder()
    {
        GTMessenger.Register<GTAddSyncResultMessage>(this, AddSyncError);
        GTMessenger.Register<GTSyncErrorClearMessage>(this, Clear);
        GTMessenger.Register<GTSyncFinishedMessage>(this, SendReportToServer);
    }

    //Synchronized doesn't work because its not called in the reciever window thread
    /*
     The main concern about data synchronization is the integrity when error or success are the same time processed
     by srever and bound by the client. If time is not sufficent enough to update the ui, COllection may be
     locked while updating etc. This is why we need to synchnonize this process.
    */
    private void AddSyncError(object s, GTAddSyncResultMessage obj)
    {
        // Results with no syncer name are dropped before any filtering or locking.
        if (obj.Result.SyncerName.IsEmpty())
        {
            return;
        }

        // Empty paths, the two named DLLs and ".~tmp" files are never shown or counted in any
        // list.
        if (obj.Result.Path.IsEmpty()
            || obj.Result.Path.EndsWith("Interop.dll")
            || obj.Result.Path.EndsWith("gt_user_x86e_win64.dll")
            || obj.Result.Path.EndsWith(".~tmp"))
        {
            return;
        }

        // Exclude files from translators access
        if (obj.Result.Path.Contains($"_Images\\{GTAppUtil.GetAppSystem()}")
            || obj.Result.Path.Contains($"{GTAppUtil.GetUserName()}\\{GTAppUtil.GetUserName()}"))
        {
            return;
        }

        // Results whose exception is a NullReferenceException are discarded too, so they never
        // show up in ErrorList or ToolTip.
        if (obj.Result.E is NullReferenceException)
        {
            return;
        }

        lock (Sync)
        {
            // A result that is neither an error nor a warning is treated as a success, and only
            // the tooltip for the list that changed is rebuilt.
            switch (obj.Result)
            {
                case GTSyncError gtSyncError:
                    Logger.Debug("Adding sync error {0}", obj.Result);
                    ErrorList.Add(gtSyncError);
                    CreateErrorToolTip();

                    break;

                case GTSyncWarning gtSyncWarning:
                    Logger.Debug("Adding sync warning {0}", obj.Result);
                    WarningList.Add(gtSyncWarning);
                    CreateWarningToolTip();

                    break;

                default:
                    Logger.Debug("Adding sync success {0}", obj.Result);
                    SuccessList.Add(obj.Result as GTSyncSuccess);
                    CreateSuccessToolTip();

                    break;
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    private void Clear(object s, GTSyncErrorClearMessage obj)
    {
        // All three lists are emptied before the tooltips are rebuilt, so the success tooltip
        // falls back to the translated "No_Files_To_Transfer" text and the other two become empty.
        lock (Sync)
        {
            this.ErrorList.Clear();
            this.WarningList.Clear();
            this.SuccessList.Clear();

            this.CreateSuccessToolTip();
            this.CreateErrorToolTip();
            this.CreateWarningToolTip();
        }
    }

    /// <summary>
    /// Lists at most four entries. With 7 errors, entries 1 to 4 are appended, then at i == 5 the
    /// loop adds "and 7 - 5 + 1 = 3 more..." and stops, so 4 + 3 accounts for all 7.
    /// </summary>
    private void CreateErrorToolTip()
    {
        var sb = new StringBuilder();

        var i = 1;

        foreach (var err in this.ErrorList)
        {
            if (i == 5)
            {
                sb.Append($"and {this.ErrorList.Count - i + 1} more...");
                break;
            }

            sb.Append(err.Path).Append(" --- ").Append(err.E.Message);

            // The syncer name is appended only when the app was started with the gardenor:debug
            // argument.
            if (AppContext.CmdArgs.ContainsKey("gardenor:debug"))
            {
                sb.Append(" --- ").Append(err.SyncerName);
            }

            sb.Append("\n");

            i++;
        }

        // TrimEnd removes the newline after the last entry, and an empty list gives an empty
        // string.
        this.ToolTip = sb.ToString().TrimEnd();
    }

    private void CreateSuccessToolTip()
    {
        if (this.SuccessList.Count == 0)
        {
            this.SuccessToolTip = "No_Files_To_Transfer".GetTranslation();

            return;
        }

        // Null entries count as size 0, so they add nothing to the byte total passed to
        // GetSizeWithUnit.
        var size = this.SuccessList.Sum(success => success?.FileSize ?? 0);

        this.SuccessToolTip = $"Transferred {this.SuccessList.Count} files. Size: {GTSyncFileUtil.GetSizeWithUnit(size)}";
    }

    /// <summary>
    /// Builds its text the same way as CreateErrorToolTip, with the same four-entry cap, but from
    /// WarningList into WarningToolTip.
    /// </summary>
    private void CreateWarningToolTip()
    {
        var sb = new StringBuilder();

        var i = 1;

        foreach (var err in this.WarningList)
        {
            if (i == 5)
            {
                sb.Append($"and {this.WarningList.Count - i + 1} more...");
                break;
            }

            sb.Append(err.Path).Append(" --- ").Append(err.E.Message);

            if (AppContext.CmdArgs.ContainsKey("gardenor:debug"))
            {
                sb.Append(" --- ").Append(err.SyncerName);
            }

            sb.Append("\n");

            i++;
        }

        this.WarningToolTip = sb.ToString().TrimEnd();
    }

    private void SendReportToServer(object s, GTSyncFinishedMessage obj)
    {
        if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().SendResult == GTYesNo.Yes)
        {
            try
            {
                // Picks the first server flagged as main, or else the one with IntId 1. If none
                // matches, First throws and the catch below logs it.
                var mainServerPath = SyncContext.GetSyncServer.First(x => x.IsMain || x.IntId == 1)
                                                .TxtPath;

                var workstationPath = GTFileUtil.PathCombine(mainServerPath, GTAppUtil.GetAppSystem(), "serveronly", "_SyncResults");

                Directory.CreateDirectory(workstationPath);

                var file = GTFileUtil.PathCombine(workstationPath, $"{Environment.MachineName}.log");

                // The file holds a timestamp line followed by the transferred, warning and error
                // counts, one per line.
                var sb = new StringBuilder(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")).Append("\n")
                                                                                        .Append("Transferred: ")
                                                                                        .Append(this.SuccessList.Count)
                                                                                        .Append("\n");

                sb.Append("Warnings: ").Append(this.WarningList.Count).Append("\n");

                sb.Append("Error: ").Append(this.ErrorList.Count).Append("\n");

                // WriteAllText replaces the file each time, so it only keeps this machine's latest
                // sync.
                File.WriteAllText(file, sb.ToString());
            }
            catch
            {
                Logger.Debug("No write access to Mainserver");
            }
        }
    }

    /// <summary>
    /// The list setters are public, so a replacement list becomes the one that later additions,
    /// clears and tooltips use.
    /// </summary>
    public ObservableCollection<GTSyncError> ErrorList
    {
        get;

        set;
    } = [];

    public ObservableCollection<GTSyncSuccess> SuccessList
    {
        get;

        set;
    } = [];

    public string SuccessToolTip
    {
        get;

        set;
    }

    public string ToolTip
    {
        get;

        set;
    }

    public ObservableCollection<GTSyncWarning> WarningList
    {
        get;

        set;
    } = [];

    public string WarningToolTip
    {
        get;

        set;
    }
}
