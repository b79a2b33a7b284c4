/*
 * Maps a TblCustomUserGroupAssoc row that pairs a user id string with a group id string.
 */
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblCustomUserGroupAssoc")]
public class GTCustomUserGroupAssocEntity
{
    public string GroupId { get; set; }

    [Key]
    public long IntId { get; set; }

    public string UserId { get; set; }

    public override bool Equals(object obj)
    {
        if (!(obj is GTCustomUserGroupAssocEntity other))
        {
            return false;
        }
        // Compares the (UserId, GroupId) pair rather than IntId, so rows with IntId 3 and 7 that
        // hold the same pair are equal; the tuple hash agrees with this.
        return this.UserId == other.UserId && this.GroupId == other.GroupId;
    }

    public override int GetHashCode()
    {
        return (UserId, GroupId).GetHashCode();
    }
}
