/*
 * Holds one server entry's editable fields and compares entries by IntId alone, so copies with the
 * same IntId match even if their other fields differ.
 */
using System.Collections.Generic;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB.DTO;

public class GTCreoLicServerDto : GTBindableBaseNoValidation, IEqualityComparer<GTCreoLicServerDto>
{
    public global::Api.Enums.SUT.GTPtcBackupLicServerBehavior BackupBehavior { get; set; } = global::Api.Enums.SUT.GTPtcBackupLicServerBehavior.Never;
    public string? Comment { get; set; }
    public string? CreoLicServer { get; set; }
    public string? DisplayName { get; set; }
    public long IntId { get; set; }
    public bool Locked { get; set; }
    public int SortPos { get; set; }
    public bool Equals(GTCreoLicServerDto x, GTCreoLicServerDto y)
    {
        // Any null argument gives false, even when both are null.
        if (x == null || y == null)
            return false;
        return x.IntId == y.IntId;
    }

    public int GetHashCode(GTCreoLicServerDto obj)
    {
        // Hashes IntId only, matching Equals, so equal entries share a hash.
        return -2551651 + obj.IntId.GetHashCode();
    }
}
