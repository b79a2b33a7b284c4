/*
 * Loads a synced folder's file tree from a zipped JSON metadata file into the static Files and
 * Folders lists. Each read copies the zip from the remote folder into the local folder when the
 * local copy is missing or differs. It then unzips the first entry, deserialises it as GTMetaData
 * and walks the result recursively. ReadMetaFile resets both lists, while ReadDataLibMetaFile
 * appends to them, so it relies on ReadMetaFile having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Shared.Sync;
using Shared.Util;

namespace GARDENOR.Shared.Sync.Impl.FileTree;

public static class GTFileTreeHelper
{
    private const string GardenorFileTreeStructure = "gardenor_filetree_structure.zip";

    /// <summary>
    /// Replaced with new lists on each ReadMetaFile call, even when no remote metadata file exists.
    /// </summary>
    public static List<GTFileInfo> Files { get; private set; }
    public static List<string> Folders { get; private set; }

    public static void ReadDataLibMetaFile(string path, string local)
    {
        var dbFileTreeZip = GTFileUtil.PathCombine(local, GardenorFileTreeStructure);
        var remoteFileTreeFile = GTFileUtil.PathCombine(path, GardenorFileTreeStructure);
        // Without a remote metadata file, the lists are left unchanged.
        if (!File.Exists(remoteFileTreeFile))
        {
            return;
        }

        if (!GTFileUtil.DirectoryExists(local))
        {
            Directory.CreateDirectory(local);
        }

        // The second File.Exists is always true when it is reached, so a copy happens when the
        // local zip is missing or when IsDifferent reports a change.
        if (!File.Exists(dbFileTreeZip) ||
            File.Exists(dbFileTreeZip) && GTFileUtil.IsDifferent(new FileInfo(remoteFileTreeFile), new FileInfo(dbFileTreeZip)))
        {
            File.Copy(remoteFileTreeFile, dbFileTreeZip, true);
        }

        // For a path such as C:\lib\data, folder paths are built under GetDirectoryName (C:\lib),
        // and files are rooted at the parent directory, which is also C:\lib.
        GetAllFilesAndFolders(JsonConvert.DeserializeObject<GTMetaData>(ReadZipFile(dbFileTreeZip)), System.IO.Path.GetDirectoryName(path),
                              System.IO.Directory.GetParent(path).FullName);
    }

    public static void ReadMetaFile(string path, string local)
    {
        Folders = new List<string>();
        Files = new List<GTFileInfo>();
        if (!GTFileUtil.DirectoryExists(local))
        {
            Directory.CreateDirectory(local);
        }

        var dbFileTreeZip = GTFileUtil.PathCombine(local, GardenorFileTreeStructure);
        var remoteFileTreeFile = GTFileUtil.PathCombine(path, GardenorFileTreeStructure);
        if (!File.Exists(remoteFileTreeFile))
        {
            return;
        }

        if (!File.Exists(dbFileTreeZip) || File.Exists(dbFileTreeZip) && GTFileUtil.IsDifferent(new FileInfo(remoteFileTreeFile), new FileInfo(dbFileTreeZip)))
        {
            File.Copy(remoteFileTreeFile, dbFileTreeZip, true);
        }

        var root = path;
        var workerRootParent = Directory.GetParent(root).FullName;

        GetAllFilesAndFolders(JsonConvert.DeserializeObject<GTMetaData>(ReadZipFile(dbFileTreeZip)),
                              System.IO.Path.GetDirectoryName(path), workerRootParent);
    }

    private static void GetAllFilesAndFolders(GTMetaData metaData, string source, string root)
    {
        var folderPath = GTFileUtil.PathCombine(source, metaData.Name);
        // Each level adds its own folder path before its items, so parents come before their
        // children in Folders.
        Folders.Add(folderPath);
        foreach (var item in metaData.Data)
        {
            if (item.Type == GTSyncItemType.File)
            {
                Files.Add(new GTFileInfo(item, root));
            }
            else
            {
                // Any item not typed as a file is treated as a folder and walked with its path as
                // the new source, while all files keep the same root.
                GetAllFilesAndFolders(item, folderPath, root);
            }
        }
    }

    private static string ReadZipFile(string file)
    {
        using (var fs = File.OpenRead(file))
        {
            var temporaryBytes = new byte[fs.Length];
            // A single Read fills the buffer, and a zero-length file returns an empty string.
            if (fs.Read(temporaryBytes, 0, (int)fs.Length) <= 0)
            {
                return string.Empty;
            }

            using (var memStream = new MemoryStream(temporaryBytes))
            using (var archive = new System.IO.Compression.ZipArchive(memStream))
            {
                var entry = archive.Entries[0];

                if (entry == null)
                {
                    return string.Empty;
                }

                using (var stream = entry.Open())
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    var buffer = ms.ToArray();
                    // Only the first archive entry is read, and it is decoded as UTF-8.
                    var text = System.Text.Encoding.UTF8.GetString(buffer);
                    return text;
                }
            }
        }
    }
}
