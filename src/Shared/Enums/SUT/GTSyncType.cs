using Shared.Enums.Attributes;

namespace Shared.Enums.SUT {
    /// <summary>
    /// Show which sync directory type
    /// </summary>
    public enum GTSyncType {
        /// <summary>
        /// Values are explicit; FileListGenerator is shown with the Sync_Type_File_Service key.
        /// </summary>
        [GTDisplayName("Sync_Type_File_System")] FileSystem = 0,
        [GTDisplayName("Sync_Type_File_Service")] FileListGenerator = 1,
        [GTDisplayName("Sync_Type_File_Git")] Git = 2,
    }
}
