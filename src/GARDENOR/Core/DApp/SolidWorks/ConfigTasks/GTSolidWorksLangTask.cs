/*
 * Switches the current user's regional locale in the registry to the language chosen for a
 * SolidWorks project, and puts the previous value back afterwards. OnDo picks the language and
 * compares it with the stored LocaleName. Only when they differ does it keep the old value in
 * _oldLang and write the new code. OnAfterDo waits, then writes _oldLang back if a value was kept.
 * Both calls share _oldLang, so OnDo must run on the same instance before OnAfterDo for a restore
 * to happen.
 */
#region

using System.Threading;
using App_SolidWorks.DApp.SolidWorks.Enums;
using NLog;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;

#endregion

namespace GARDENOR.Core.DApp.SolidWorks.ConfigTasks {
    internal class GTSolidWorksLangTask : GTGenericSolidWorksTask {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        private const string HKCU = @"HKEY_CURRENT_USER\";
        private const string RegPath = @"Control Panel\International";
        private const string LangKey = "LocaleName";

        /// <summary>
        /// Locale value that OnDo replaced; it stays empty whenever OnDo made no change, and an
        /// empty value tells OnAfterDo to skip the restore.
        /// </summary>
        private string _oldLang;

        public override void OnAfterDo(IGTBasicProject<Database.Model.Templates.System.IGTSwxProject, Database.Model.Templates.System.IGTSwxSystemEnvs, GARDENOR.Shared.DApp.SolidWorks.GTSolidWorksLicenseContext> prj, GTSolidWorksApp app) {
            // Background SldWorks.exe process need 2 seconds to set Registry changes completely
            Thread.Sleep(2000);
            Logger.Info("{0}", new string('-', 68));
            Logger.Info("Start setting language back to inital value");
            if (_oldLang.IsEmpty()) {
                Logger.Info("Skip setting language back to inital value");
            } else {
                GTRegistryReaderUtil.ReadCurrentUser(RegPath, true)?.SetValue(LangKey, _oldLang);
                Logger.Info("Set language back to inital value {0}", _oldLang);
            }

            Logger.Info("Finished setting language back to inital value");
            Logger.Info("");
        }

        public override void OnDo(IGTBasicProject<Database.Model.Templates.System.IGTSwxProject, Database.Model.Templates.System.IGTSwxSystemEnvs, GARDENOR.Shared.DApp.SolidWorks.GTSolidWorksLicenseContext> prj, GTSolidWorksApp app) {
            Logger.Info("{0}", new string('-', 68));
            Logger.Info("Start changing language in registry");
            // Reset on every run so that a value kept by an earlier run is never restored after a
            // run that changed nothing.
            _oldLang = string.Empty;

            // A project language of None falls back to the system environment's language; any
            // other project value wins over the environment.
            var lang = prj.Prj.Lang == GTSolidWorksLang.None ? prj.SysEnv.Lang : prj.Prj.Lang;
            Logger.Info("Selected language: {0}", lang.GetStringAttribute());

            // None and English leave the registry as it is, and nothing is restored later.
            if (lang == GTSolidWorksLang.None || lang == GTSolidWorksLang.English) {
                Logger.Info("Skip changing language in registry");
            } else {
                var currentLang = GTRegistryReaderUtil.GetKeyValue(HKCU + RegPath + @"\", LangKey);
                Logger.Info("Current language: {0}", currentLang);
                var newLang = lang.GetLangCode();
                if (currentLang == newLang) {
                    Logger.Info("Skip changing language in Registry");
                } else {
                    // Kept only on this branch, just before the write, so OnAfterDo restores
                    // exactly the value replaced here.
                    _oldLang = currentLang;

                    GTRegistryReaderUtil.ReadCurrentUser(RegPath, true)?.SetValue(LangKey, newLang);

                    Logger.Info("Changed language from {0} to {1}", currentLang, newLang);
                }
            }

            Logger.Info("Finished changing language in registry");
            Logger.Info("");
        }
    }
}
