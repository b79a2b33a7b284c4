/*
 * Maps a TblRoleRightAssoc row that pairs RoleId with RightId. Identity is the Id key alone, so
 * two rows with the same pair but different Ids compare unequal.
 */
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblRoleRightAssoc")]
public sealed class GTRoleRightAssoc
{
    [Key]
    public long Id { get; set; }

    public long RightId { get; set; }

    public long RoleId { get; set; }

    /// <summary>
    /// Boolean value attached to this pairing.
    /// </summary>
    public bool TxtValue { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTRoleRightAssoc other))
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
