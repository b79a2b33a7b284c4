/*
 * Maps a TblAccessGroupUsage row that ties an optional user id and an optional group id to a usage
 * type, and equality and hash use only the IntId key.
 */
using Shared.DB.Enums;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblAccessGroupUsage")]
public sealed class GTAccessGroupUsageEntity
{
    public long? GroupId { get; set; }

    [Key]
    public long IntId { get; set; }

    public GTAccessGroupType UsageType { get; set; }

    public long? UserId { get; set; }

    public override bool Equals(object obj)
    {
        if (!(obj is GTAccessGroupUsageEntity other))
        {
            return false;
        }
        // Group, user and usage type are not compared.
        return this.IntId == other.IntId;
    }

    public override int GetHashCode()
    {
        return IntId.GetHashCode();
    }
}
