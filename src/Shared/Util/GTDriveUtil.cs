/*
 * Classifies a path by drive type and checks whether a host answers a ping.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace Shared.Util;

public static class GTDriveUtil
{
    /// <summary>
    /// UNC paths count as network; otherwise the first drive whose name prefixes the path,
    /// case-insensitively, decides, else Unknown.
    /// </summary>
    public static DriveType GetPathDriveType(string path)
    {
        if (path.StartsWith("\\\\"))
            return DriveType.Network;
        return DriveInfo.GetDrives().FirstOrDefault(i => path.StartsWith(i.Name, StringComparison.OrdinalIgnoreCase))?.DriveType ?? DriveType.Unknown;
    }

    /// <summary>
    /// Any ping exception, such as an unresolvable name, yields false.
    /// </summary>
    public static bool HostExists(string networkName)
    {
        Ping ping = new();
        try
        {
            PingReply reply = ping.Send(networkName);
            return reply?.Status == IPStatus.Success;
        }
        catch
        {
            return false;
        }
        finally
        {
            ping.Dispose();
        }
    }
}
