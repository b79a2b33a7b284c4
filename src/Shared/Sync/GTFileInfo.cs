namespace Shared.Sync;

/// <summary>
/// File entry of a sync side: read from the file system or from the server's file tree.
/// </summary>
public class GTFileInfo
{
    public GTFileInfo(FileInfo fi)
    {
        FullName = fi.FullName;
        Name = fi.Name;
        DirectoryName = fi.DirectoryName;
        Length = fi.Exists ? fi.Length : 0;
        LastWriteTimeUtc = fi.Exists ? fi.LastWriteTimeUtc : DateTime.MinValue;
    }

    public GTFileInfo(GTMetaData item, string root)
    {
        FullName = Path.Combine(root, item.Path);
        Name = Path.GetFileName(FullName);
        DirectoryName = Path.GetDirectoryName(FullName);
        Length = item.Length;
        LastWriteTimeUtc = item.LastWriteTimeUtc;
    }

    public string FullName { get; }
    public string Name { get; }
    public string DirectoryName { get; }
    public long Length { get; }
    public DateTime LastWriteTimeUtc { get; }
}
