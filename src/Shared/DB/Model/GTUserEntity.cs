/*
 * Maps a TblUSER row with user name, email, comment, alias variants, an optional user group id,
 * and the lock and admin values. Equality and hash use IntUserId only, so equal instances may
 * differ in every other field.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

/// <summary>
/// User record in which BlnLocked and GardenorAdmin are nullable longs, not bools or GTYesNo values.
/// </summary>
[Table("TblUSER")]
public sealed class GTUserEntity
{
    /// <summary>
    /// Readers must handle null as well as numbers, so check HasValue before reading Value.
    /// </summary>
    public long? BlnLocked { get; set; }

    public long? GardenorAdmin { get; set; }

    public long? IntUserGroupId { get; set; }

    [Key]
    public long IntUserId { get; set; }

    public string TxtComment { get; set; }

    public string TxtEmail { get; set; }

    public string TxtSutAlias { get; set; }

    public string TxtSutAliasLong { get; set; }

    public string TxtSutAliasShort { get; set; }

    public string TxtUserName { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTUserEntity other))
        {
            return false;
        }
        return this.IntUserId == other.IntUserId;
    }

    public override int GetHashCode()
    {
        return IntUserId.GetHashCode();
    }
}
