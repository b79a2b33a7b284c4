/*
 * Maps a TblCustomProjectGroupAggregation row that places a project, given by PrjId and PrjType,
 * at position Pos inside group CpgId, and equality and hashing use IntId only.
 */
using GARDENOR.Shared.DApp.Generic;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblCustomProjectGroupAggregation")]
public sealed class GTCustomProjectGroupAssocEntity
{
    public long CpgId { get; set; }

    [Key]
    public long IntId { get; set; }

    /// <summary>
    /// Ordering value within the group; this class does not check that it is unique.
    /// </summary>
    public int Pos { get; set; }

    public long PrjId { get; set; }

    public GTProjectType PrjType { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTCustomProjectGroupAssocEntity other))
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
