/*
 * Manages a plotdefs file in the modeling install's Annotation/win folder across three phases,
 * keeping the computed paths and system env in fields between calls. OnValidate works out the
 * target path from the project's install dir, falling back to the system env's. It works out the
 * source path from the site dir, or from the corp dir when no site dir is set. It fails with ERR-4
 * when deletion is configured but the existing file is not writable. OnBeforeDo backs up and
 * deletes the installed file when DelPlotDefs is Yes. OnDo copies the source into place under a
 * series of guards. Both paths are assigned only in OnValidate, so the other phases depend on it
 * having run first on the same instance.
 */
using System;

using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Logging;
using NLog;
using Shared.DB.Model;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace App_CED.DApp.CoCreate.ConfigTasks.impl
{
    internal class GTModelingPlotdefHandlerTask : GTGenericModelingTask
    {
        private const string Err4 = "ERR-4";
        private const string Plotdefs = "plotdefs";
        private const string PowerXStyles = "PowerX_Styles";
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());
        /// <summary>
        /// Target file &lt;installDir&gt;/Annotation/win/plotdefs. It is null until OnValidate
        /// runs, and File.Exists(null) returns false, so in that case deletion and copying are
        /// skipped.
        /// </summary>
        private string _plotdefInstallPath;
        /// <summary>
        /// Source file under &lt;site or corp&gt;/PowerX_Styles/plotdefs. It is empty when neither
        /// a site dir nor a corp dir is set.
        /// </summary>
        private string _plotdefSourcePath;
        /// <summary>
        /// Set from the project in OnValidate. OnBeforeDo fills it only when OnValidate has not
        /// already done so.
        /// </summary>
        private global::Database.Model.Templates.System.IGTCedSystemEnvs _sysEnv;

        public override void OnBeforeDo(IGTBasicProject<GTTblCedProjectDTO, global::Database.Model.Templates.System.IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
        {
            if (_sysEnv == null)
            {
                _sysEnv = prj.SysEnv;
            }
            // Deletion needs both the DelPlotDefs flag and an existing file. In every other case
            // the skip is only logged.
            if (_sysEnv.DelPlotDefs == GTYesNo.Yes && System.IO.File.Exists(_plotdefInstallPath))
            {
                var backupFile = _plotdefInstallPath + ".CC";
                // The backup is written only when no .CC file exists yet, so the first backup
                // survives later runs instead of being overwritten by a newer file.
                if (!System.IO.File.Exists(backupFile))
                {
                    GTFileUtil.Copy(_plotdefInstallPath, backupFile, true);
                }
                Logger.Info("Deleting {0}", _plotdefInstallPath);
                GTFileUtil.Delete(_plotdefInstallPath, true, false);
            }
            else
            {
                Logger.Info("Skip deleting {0}", _plotdefInstallPath);
            }
        }

        public override void OnDo(IGTBasicProject<GTTblCedProjectDTO, global::Database.Model.Templates.System.IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
        {
            try
            {
                Logger.Info("{0}", new string('-', 68));
                prj.SendProgressDetail("Copy plotdefs");
                // The guards run in order: copying disabled, no source dir, missing source file,
                // target already present. With DelPlotDefs set, OnBeforeDo has already removed the
                // target, so the copy replaces it. Otherwise an existing target is left untouched.
                if (prj.SysEnv.WritePlotDefs != GTYesNo.Yes)
                {
                    Logger.Info("Copy plotdefs disabled");
                    return;
                }
                Logger.Info("Copy plotdefs enabled");
                if (_plotdefSourcePath.IsEmpty())
                {
                    Logger.Info("Skipping copy plotdefs. No corp or site directory specified.");
                    return;
                }
                if (!System.IO.File.Exists(_plotdefSourcePath))
                {
                    Logger.Info("Skipping copy plotdefs. File {0} does not exist.", _plotdefSourcePath);
                    return;
                }
                if (System.IO.File.Exists(_plotdefInstallPath))
                {
                    Logger.Info("Skipping copy plotdefs. File {0} does already exist.", _plotdefInstallPath);
                    return;
                }

                Shared.Util.GTFileUtil.Copy(_plotdefSourcePath, _plotdefInstallPath, true);
                Logger.Info("Copy plotdefs from {0} to {1}", _plotdefSourcePath, _plotdefInstallPath);
            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so a failed copy does not stop
                // GTModelingApp.OnStart from running Process.OnDo.
                Logger.Error(e);
            }
            finally
            {
                Logger.Info("");
            }
        }
        public override void OnValidate(IGTBasicProject<GTTblCedProjectDTO, global::Database.Model.Templates.System.IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
        {
            var log = new GTLogStringBuilder();
            log.AppendLine("**********");
            log.AppendLine("\tStart calculate plotdefs");
            try
            {
                _sysEnv = prj.SysEnv;
                // An empty project install dir falls back to the system env's install dir.
                var modelingInstallDir = prj.Prj.InstallDir.IsEmpty() ? prj.SysEnv.InstallDir : prj.Prj.InstallDir;
                _plotdefInstallPath = GTFileUtil.PathCombine(modelingInstallDir, "Annotation", "win", Plotdefs);
                // A site dir takes priority. The corp dir is used only when the site dir is empty.
                if (prj.Prj.SiteDir.IsEmpty())
                {
                    // Rootedness is tested on the resolved setting, and the path stored is the
                    // resolved one.
                    var corpPath = (!prj.Prj.CorpDir.IsEmpty() && System.IO.Path.IsPathRooted(app.ResolveSetting(prj.Prj.CorpDir)))
                                   ? app.ResolveSetting(prj.Prj.CorpDir)
                                   : GTFileUtil.PathCombine(GTAppUtil.GetAppsFolder("elements_direct"), prj.Prj.CorpDir ?? "");
                    // An empty corp dir gives an empty source path, which OnDo reports as having
                    // no corp or site directory. Example: CorpDir "corp1" is not rooted, so the
                    // source becomes <elements_direct apps folder>/corp1/PowerX_Styles/plotdefs.
                    _plotdefSourcePath = prj.Prj.CorpDir.IsEmpty() ? string.Empty : GTFileUtil.PathCombine(corpPath, PowerXStyles, Plotdefs);
                }
                else
                {
                    // A rooted resolved site dir is used as is. A relative one is joined under the
                    // elements_direct apps folder.
                    var sitePath = System.IO.Path.IsPathRooted(app.ResolveSetting(prj.Prj.SiteDir))
                                   ? app.ResolveSetting(prj.Prj.SiteDir)
                                   : GTFileUtil.PathCombine(GTAppUtil.GetAppsFolder("elements_direct"), prj.Prj.SiteDir);
                    _plotdefSourcePath = GTFileUtil.PathCombine(sitePath, PowerXStyles, Plotdefs);
                }
                // Write access is checked only when the file exists and is going to be deleted in
                // OnBeforeDo.
                if (_sysEnv.DelPlotDefs == GTYesNo.Yes && System.IO.File.Exists(_plotdefInstallPath) && !Shared.Util.GTFileUtil.HasWriteAccessToFile(_plotdefInstallPath, log))
                {
                    throw new GTValidationException(Err4, "Insufficient rights for file " + _plotdefInstallPath, GTErrorObject.GTSeverity.Error);
                }

                log.AppendLine("\t" + _plotdefInstallPath + " has rwx");
                log.AppendLine("\tFinished calculate plotdefs");
                log.AppendLine("**********");
            }
            finally
            {
                // This runs in finally, so the collected log reaches the project logger even when
                // ERR-4 is thrown. GTModelingApp.OnValidate catches that exception.
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.Id, GTProjectType.Modeling, log);
            }
        }
    }
}
