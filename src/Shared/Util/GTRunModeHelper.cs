/*
 * Decides whether a sync path is local and announces the resulting app state through GTMessenger.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using GARDENOR.Context;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;

namespace Shared.Util;

public static class GTRunModeHelper
{
    /// <summary>
    /// Returns false at once when the gardenor:allowLocalSync argument is given. Otherwise the path
    /// counts as local in three cases: its URI host is one of this machine's unicast addresses; it
    /// has no host and is not on a network drive; or the host's first dot-separated label is the
    /// machine name, or the host is localhost. For example, host "pc01.corp" on machine PC01 is
    /// local. Any exception, such as an unparseable URI, also yields true.
    /// </summary>
    public static bool CheckIsLocal(string txtPath)
    {
        if (GTContextProvider.AppContext.CmdArgs.ContainsKey("gardenor:allowLocalSync")) return false;

        try
        {
            var ipProperties = NetworkInterface.GetAllNetworkInterfaces().Select(netInterface => netInterface.GetIPProperties());
            var ipInfo = ipProperties.FirstOrDefault(ipProps => ipProps.UnicastAddresses.Any(a => string.Equals(new Uri(txtPath).Host, a.Address.ToString(), StringComparison.OrdinalIgnoreCase)));
            if (ipInfo != null)
                return true;

            if (new Uri(txtPath).Host.IsEmpty())
                return GTDriveUtil.GetPathDriveType(txtPath) != System.IO.DriveType.Network;

            return new Uri(txtPath).Host.Split(['.'], StringSplitOptions.RemoveEmptyEntries)[0].Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase) || string.Equals(new Uri(txtPath).Host, "localhost", StringComparison.OrdinalIgnoreCase);
        }
        catch
        {
            return true;
        }
    }

    /// <summary>
    /// When active is Yes, CheckIsLocal chooses between Local and SyncMode. Otherwise the state is
    /// Network if the executable sits on a network drive, else Local.
    /// </summary>
    public static void CheckRunMode(string txtPath, GTYesNo active)
    {
        if (active == GTYesNo.Yes)
            GTMessenger.Send(CheckIsLocal(txtPath) ? new GTAddAppStatus(AppStatus.GTAppStates.Local) : new GTAddAppStatus(AppStatus.GTAppStates.SyncMode));
        else if (GTDriveUtil.GetPathDriveType(GTAppUtil.GetExecutable()) == System.IO.DriveType.Network)
            GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.Network));
        else
            GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.Local));
    }
}
