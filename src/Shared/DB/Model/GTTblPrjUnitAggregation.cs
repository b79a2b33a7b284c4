/*
 * Maps a TblPrjUnitAggregation row that places an item, given by ItemId and ItemType, under an
 * ancestor, given by AncestorId and AncestorType. It also holds a project type and a lock flag,
 * and its identity is the Id key alone.
 */
using Shared.DB.Enums;
using GARDENOR.Shared.DApp.Generic;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Shared.Enums.SUT;

namespace Shared.DB.Model;

[Table("TblPrjUnitAggregation")]
public sealed class GTTblPrjUnitAggregation
{
    public long AncestorId { get; set; }

    /// <summary>
    /// Ancestor and item kinds both use GTAccessGroupType.
    /// </summary>
    public GTAccessGroupType AncestorType { get; set; }

    [Key]
    public long Id { get; set; }

    public long ItemId { get; set; }

    public GTAccessGroupType ItemType { get; set; }

    public GTYesNo Locked { get; set; }

    public GTProjectType PrjType { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTTblPrjUnitAggregation other))
        {
            return false;
        }
        return this.Id == other.Id;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }
}
