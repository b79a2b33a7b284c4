/*
 * Sync entry kinds, where Folder is 0 and File is 1.
 */
namespace Shared.Sync {
    public enum GTSyncItemType {
        Folder,
        File,
    }
}
