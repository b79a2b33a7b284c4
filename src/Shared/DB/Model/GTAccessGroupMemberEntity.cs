/*
 * Maps a TblAccessGroupMember row that links an optional member id to an optional group id with an
 * access type, and equality and hash use only IntId.
 */
using Shared.DB.Enums;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Shared.DB.Model
{
    [Table("TblAccessGroupMember")]
    public sealed class GTAccessGroupMemberEntity
    {
        public GTAccessType AccessType { get; set; }

        public long? IntGroupId { get; set; }

        [Key]
        public long IntId { get; set; }

        public long? IntMemberId { get; set; }


        public override bool Equals(object obj)
        {
            if(!(obj is GTAccessGroupMemberEntity other))
            {
                return false;
            }
            // No other fields are compared, so two unsaved instances that both hold IntId 0
            // compare equal.
            return this.IntId == other.IntId;
        }

        public override int GetHashCode()
        {
            return IntId.GetHashCode();
        }
    }
}
