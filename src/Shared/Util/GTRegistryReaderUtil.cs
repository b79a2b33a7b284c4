/*
 * Reads, copies and deletes Windows registry keys. Copy and delete work under HKEY_CURRENT_USER;
 * they open the parent key writable and return silently when it does not exist. Reads of
 * HKEY_LOCAL_MACHINE try the 64-bit view first and then the default view.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Shared.Util;

public static class GTRegistryReaderUtil
{
    public static void CopyRegKey(string parentKeyPath, string keyToCopy, string newKeyName)
    {
        var rkParent = ReadCurrentUser(parentKeyPath, true);
        if (rkParent == null) return;
        var sourceKey = rkParent.OpenSubKey(keyToCopy);
        // If newKeyName already exists, CreateSubKey opens it, so the copy merges into that key
        // and overwrites values with the same names.
        var destinationKey = rkParent.CreateSubKey(newKeyName);

        if (sourceKey != null && destinationKey != null) RecurseCopyKey(sourceKey, destinationKey);
    }

    public static void DeleteUserKey(string parentKey, string keyToDelete)
    {
        var rk = ReadCurrentUser(parentKey, true);
        if (rk == null) return;
        // Throws if keyToDelete does not exist under the parent key.
        rk.DeleteSubKeyTree(keyToDelete);
    }

    public static string GetKeyValue(string regPath, string keyName)
    {
        // Returns "" when the value is missing and null when the key is missing. A value that is
        // not a string makes the cast throw.
        return (string)Registry.GetValue(regPath, keyName, "");
    }

    public static IEnumerable<string> GetSubKeyNames(RegistryKey key)
    {
        return key?.GetSubKeyNames() ?? Array.Empty<string>();
    }

    public static RegistryKey Read32BitHiveLocalMachine(string regPath)
    {
        var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        var programFilesRegistryKey = localMachine.OpenSubKey(regPath);

        return programFilesRegistryKey;
    }

    public static RegistryKey ReadLocalMachine(string regPath)
    {
        var imageFilePathKey = Read32BitHiveLocalMachine(regPath) ?? Registry.LocalMachine.OpenSubKey(regPath);

        return imageFilePathKey;
    }

    internal static RegistryKey ReadCurrentUser(string regPath, bool hasWriteAccess = false)
    {
        return Registry.CurrentUser.OpenSubKey(regPath, hasWriteAccess);
    }

    /// <summary>
    /// Copies depth-first: first each value with its original kind, then each child key, which is
    /// created under target and recursed into.
    /// </summary>
    private static void RecurseCopyKey(RegistryKey source, RegistryKey target)
    {
        foreach (var valueName in source.GetValueNames())
        {
            var objValue = source.GetValue(valueName);
            var valKind = source.GetValueKind(valueName);
            target.SetValue(valueName, objValue, valKind);
        }

        foreach (var sourceChild in source.GetSubKeyNames())
        {
            var child = source.OpenSubKey(sourceChild);
            var child2 = target.CreateSubKey(sourceChild);
            if (child != null && child2 != null) RecurseCopyKey(child, child2);
        }
    }
}
