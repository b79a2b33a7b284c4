namespace Shared.Sync;

/// <summary>
/// Node of the server's file tree (gardenor_filetree_structure.zip): a folder with its Data, or a file.
/// </summary>
public class GTMetaData
{
    public string Name { get; set; }
    public string Path { get; set; }
    public GTSyncItemType Type { get; set; }
    public long Length { get; set; }
    public DateTime LastWriteTimeUtc { get; set; }
    public List<GTMetaData> Data { get; set; } = [];
}
