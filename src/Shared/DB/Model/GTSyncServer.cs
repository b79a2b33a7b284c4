/*
 * Maps a TblSYNCSERVER row that describes a sync server: its name, path, REST base, sync type,
 * config file bytes with their file name, and the active, checksum and main flags. Equality and
 * hash use IntId only.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblSYNCSERVER")]
public sealed class GTSyncServer
{
    /// <summary>
    /// Nullable, so the value can be absent as well as holding any short number.
    /// </summary>
    public short ? Active { get; set; }

    public short? CheckSumValidate { get; set; }

    public byte[] ConfigFile { get; set; }

    public string ConfigFileName { get; set; }

    [Key]
    public long IntId { get; set; }

    public int IsMain { get; set; }

    public string RestBase { get; set; }

    public GTSyncType SyncType { get; set; }

    public string TxtComment { get; set; }

    public string TxtPath { get; set; }

    public string TxtServername { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTSyncServer other))
        {
            return false;
        }
        return this.IntId == other.IntId;
    }

    public override int GetHashCode()
    {
        return IntId.GetHashCode();
    }
}
