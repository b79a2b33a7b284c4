/*
 * Deletes the current user's SolidWorks configuration key from the registry when the project's
 * system environment asks for it. OnValidate stores the key name, taken from the display-name
 * attribute of the project's version, and OnDo reads it, so OnValidate must have run first or the
 * name is still null. A failed delete is not rethrown; it is reported through the messenger as a
 * dialog.
 */
using System;
using GARDENOR.Core.DApp.SolidWorks;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Database.Model.Templates.System;
using Shared.DApp.Generic;
using GARDENOR.Shared.DApp.SolidWorks;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace App_SolidWorks.DApp.SolidWorks.ConfigTasks.impl;

public class GTSolidWorksCleanUpTask : GARDENOR.Core.DApp.SolidWorks.GTGenericSolidWorksTask
{
    private const string ParentRegKey = "SOFTWARE\\SolidWorks";
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

    /// <summary>
    /// Set only by OnValidate and appended to the parent key path in OnDo.
    /// </summary>
    private string? _userConfigKey;

    public override void OnDo(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start clean up registry");

        if (prj.SysEnv.DelConfigCurrentUser == GTYesNo.Yes)
        {
            // The delete is tried only when reading the key under the current user gives a
            // non-null result.
            if (GTRegistryReaderUtil.ReadCurrentUser(ParentRegKey + "\\" + _userConfigKey!) != null)
            {
                DeleteConfig(_userConfigKey!, "Dialog_Sw_Error_Config_Delete");
            }
        }
        else
        {
            Logger.Info("Skip clean up registry");
        }

        Logger.Info("Finished clean up registry");
        Logger.Info("");
    }

    public override void OnValidate(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
    {
        _userConfigKey = prj.Prj.Version.GetDisplayNameAttribute();
    }

    private static void DeleteConfig(string configToDelete, string errorMessage)
    {
        try
        {
            GTRegistryReaderUtil.DeleteUserKey(ParentRegKey, configToDelete);
        }
        catch
        {
            // Catches every exception from the delete and sends an affirmative dialog with the
            // global error title and the caller's message key.
            GTMessenger.Send(new GTAskUserMessage("Global_Error", errorMessage, MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
        }
    }
}
