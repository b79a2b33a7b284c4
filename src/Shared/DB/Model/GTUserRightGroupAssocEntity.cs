/*
 * Maps a TblUserRightGroupAssociation row that links the right group IntRightGroupId to the user
 * IntUserId, with a lock flag and a comment. Equality and hash use IntId only.
 */
using Shared.Enums.SUT;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model
{
    [Table("TblUserRightGroupAssociation")]
    public sealed class GTUserRightGroupAssocEntity
    {
        public GTYesNo BlnLocked { get; set; }

        [Key]
        public long IntId { get; set; }

        public long IntRightGroupId { get; set; }

        public long IntUserId { get; set; }

        public string TxtComment { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is GTUserRightGroupAssocEntity other))
            {
                return false;
            }
            // Two rows that link the same user and right group compare unequal when their IntId
            // values differ.
            return this.IntId == other.IntId;
        }

        public override int GetHashCode()
        {
            return IntId.GetHashCode();
        }
    }
}
