/*
 * Describes a user folder for display. Setting FolderPath expands environment variables in the
 * path, then fills in the folder's name, total size and last change date, plus the size and date
 * of a sibling "<path>_old.zip" archive. Each lookup that fails leaves its display strings empty
 * instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using GARDENOR.Sync;
using NLog;
using PostSharp.Patterns.Model;
using Shared.Extensions;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTModelingUserFolder : GTBindableBaseNoValidation
    {
        protected readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private string _folderPath;

        /// <summary>
        /// Assigns through the FolderPath property so the derived name, size and date strings are
        /// already filled in once construction ends.
        /// </summary>
        public GTModelingUserFolder(string folderPath)
        {
            FolderPath = folderPath;
        }

        public string ChangeDate { get; set; }

        public string FolderName { get; set; }

        public string FolderPath
        {
            get => _folderPath;
            set
            {
                // The derived values below are recomputed on every assignment, even when the same
                // path is assigned again.
                SetProperty(ref _folderPath, value, nameof(FolderPath));

                var resolved = ResolveSetting(_folderPath);

                try { FolderName = Path.GetFileName(resolved); }
                catch { FolderName = string.Empty; }

                try
                {
                    // A missing or unreadable directory makes GetFiles throw, so the size and the
                    // date both fall back to empty strings.
                    var dirInfo  = new DirectoryInfo(resolved);
                    FolderSize   = GTSyncFileUtil.GetSizeWithUnit(CalcFolderSize(dirInfo));
                    ChangeDate   = dirInfo.LastWriteTime.ToString();
                }
                catch
                {
                    FolderSize   = string.Empty;
                    ChangeDate   = string.Empty;
                }

                try
                {
                    // For C:\Data\Model the archive looked up is C:\Data\Model_old.zip; if it is
                    // absent, reading Length throws and both old values become empty.
                    var oldFolder  = new FileInfo($"{resolved}_old.zip");
                    OldFolderSize  = GTSyncFileUtil.GetSizeWithUnit(oldFolder.Length);
                    OldChangeDate  = oldFolder.LastWriteTime.ToString();
                }
                catch
                {
                    OldFolderSize  = string.Empty;
                    OldChangeDate  = string.Empty;
                }
            }
        }

        public string FolderSize   { get; set; }

        public string OldChangeDate { get; set; }

        public string OldFolderSize { get; set; }

        public string ResolveSetting(string settingToResolve)
        {
            if (settingToResolve.IsEmpty())
            {
                return settingToResolve;
            }

            int fromPosition  = -1;
            const int MaxScanCount = 20;
            int scanCount          = 0;
            string resolvedToSource;

            // If any listed variable appears, expansion is skipped for the whole string, so any
            // other variables in it also stay as written.
            if (ContainsHomeOrTemp(settingToResolve))
            {
                resolvedToSource = settingToResolve;
            }
            else
            {
                resolvedToSource = Environment.ExpandEnvironmentVariables(settingToResolve);
            }

            try
            {
                // scanCount starts at 0 and the check allows at most 21 passes; the scan only
                // moves positions and leaves resolvedToSource unchanged.
                while (fromPosition + 1 <= resolvedToSource.Length && resolvedToSource.IndexOf('%', fromPosition + 1) > -1 && scanCount <= MaxScanCount)
                {
                    scanCount = scanCount + 1;
                    int startPosition = resolvedToSource.IndexOf('%', fromPosition + 1);
                    fromPosition = resolvedToSource.IndexOf('%', startPosition + 1);
                    // For "%FOO" the opening '%' is at 0 and no closing one follows, so
                    // fromPosition is -1, the difference is 0 and the loop ends.
                    if (fromPosition - startPosition + 1 == 0)
                    {
                        break;
                    }
                }

                Logger.Debug("unresolved: {0}, resolved: {1}", settingToResolve, resolvedToSource);
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
                Logger.Warn("Can not resolve {0}", resolvedToSource);
            }

            return resolvedToSource;
        }

        private static long CalcFolderSize(DirectoryInfo d)
        {
            // Sums the lengths of the files in the folder and all its subfolders; any access error
            // propagates to the FolderPath setter.
            return d.GetFiles("*.*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        private static bool ContainsHome(string setting)
        {
            return setting.Contains("%HOMEDRIVE%") || setting.Contains("%HOMEPATH%") || setting.Contains("%HOME%");
        }

        private static bool ContainsHomeOrTemp(string settingToResolve)
        {
            // Uppercasing makes each token match regardless of case, so "%temp%" counts like
            // "%TEMP%"; ContainsHome relies on receiving this uppercased text.
            var setting = settingToResolve.ToUpper();

            return ContainsHome(setting) ||
                   setting.Contains("%TMP%") ||
                   setting.Contains("%TEMP%") ||
                   setting.Contains("%PRO_DIRECTORY%") ||
                   setting.Contains("%PRO_MACHINE_TYPE%") ||
                   setting.Contains("%GARDENOR_SERVER_DIR%") ||
                   setting.Contains("%CREOAPP_DIRECTORY%") ||
                   setting.Contains("%MECH_LP%");
        }
    }
}
