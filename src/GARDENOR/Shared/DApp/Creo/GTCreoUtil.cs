using System;
using System.Linq;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared.DApp.Creo
{
    internal static class GTCreoUtil
    {
        /// <summary>
        /// Creates a ui filename (depending on the current application)
        /// </summary>
        /// <param name="appType">The current application for wich to create the customization file name</param>
        /// <param name="isAdmin">If this is a admin ui file (e.g. creo_proe_admin_customization.ui)</param>
        public static string GenerateUiFileName(string appType, bool isAdmin = false)
        {
            // For example, appType "proe" gives "creo_proe_customization.ui", or
            // "creo_proe_admin_customization.ui" for the admin file.
            if (!isAdmin) return "creo_" + appType + "_customization.ui";

            return "creo_" + appType + "_admin_customization.ui";
        }

        public static string GetWorkingDirectory(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, GTLogStringBuilder logMessages)
        {
            var userStartPath = prj.Prj.TxtProeUserDir;

            // when no working directory is explicitely set, it is unkown when starting Creo where it will land
            if (userStartPath.IsEmpty())
            {
                if (GTFileUtil.HasWriteAccessToFolder(Environment.CurrentDirectory))
                {
                    // check if the current folder points to a UNC path
                    // working dir really shouldnt be set to UNC path shortcut
                    if (char.IsLetter(Environment.CurrentDirectory[0]) && Environment.CurrentDirectory[1] == ':') return Environment.CurrentDirectory;
                    logMessages.AppendLine($"Warn: Can not start from UNC path {Environment.CurrentDirectory} fall back to user home {GTAppUtil.GetUserHome()}");
                    return GTAppUtil.GetUserHome();
                }
                logMessages.AppendLine($"Warn: No write permissions under {Environment.CurrentDirectory} fall back to user home {GTAppUtil.GetUserHome()}");
                return GTAppUtil.GetUserHome();
            }
            // The configured value is resolved through the app settings before it is checked, so
            // it may hold placeholders. If it cannot be written to, the user home is used.
            var resolvedUserStartPath = app.ResolveSetting(prj.Prj.TxtProeUserDir);
            if (GTFileUtil.HasWriteAccessToFolder(resolvedUserStartPath)) return resolvedUserStartPath;
            logMessages.AppendLine($"Warn: No write permissions under {resolvedUserStartPath} fall back to user home {GTAppUtil.GetUserHome()}");
            return GTAppUtil.GetUserHome();
        }
    }
}
