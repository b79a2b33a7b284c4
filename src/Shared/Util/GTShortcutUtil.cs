using System;
using System.IO;

namespace Shared.Util;

public static partial class GTShortcutUtil
{
    /// <summary>
    /// Writes folder\name.lnk to start executionPath, taken relative to rootDir unless rooted
    /// (empty: the program below rootDir). An existing link is replaced only with overwrite.
    /// </summary>
    public static void CreateShortcut(bool overwrite, string folder, string name, string description, string rootDir,
        string executionPath, string icon = null, params string[] arguments)
    {
        var link = GTFileUtil.PathCombine(folder, name + ".lnk");
        if (File.Exists(link) && !overwrite)
            return;
        var target = string.IsNullOrEmpty(executionPath)
            ? GTFileUtil.PathCombine(rootDir, "software", "GARDENOR.exe")
            : GTFileUtil.PathCombine(rootDir, executionPath);
        dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true)!);
        var shortcut = shell.CreateShortcut(link);
        shortcut.TargetPath = target;
        shortcut.Arguments = string.Join(" ", arguments ?? []).Trim();
        shortcut.WorkingDirectory = Path.GetDirectoryName(target);
        shortcut.Description = description ?? "";
        if (!string.IsNullOrEmpty(icon))
            shortcut.IconLocation = icon;
        shortcut.Save();
    }

    /// <summary>
    /// The link's target in quotes followed by its arguments, as a command line.
    /// </summary>
    public static string GetLinkTargetAndArguments(string link)
    {
        dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true)!);
        var shortcut = shell.CreateShortcut(link);
        return $"\"{shortcut.TargetPath}\" {shortcut.Arguments}".Trim();
    }
}
