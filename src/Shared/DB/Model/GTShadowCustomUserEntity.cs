/*
 * Maps a TblShadowCustomUser row that carries name, alias, alternate name, full name, email,
 * comment and lock flag. Equals and GetHashCode use the string Id rather than the IntId key.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model
{
    [Table("TblShadowCustomUser")]
    public class GTShadowCustomUserEntity
    {
        public string Alias { get; set; }

        public string AlternateUserName1 { get; set; }

        public string Comment { get; set; }

        public string Email { get; set; }

        public string FullName { get; set; }

        public string Id { get; set; }

        [Key]
        public long IntId { get; set; }

        public GTYesNo Locked { get; set; }

        public string Name { get; set; }


        public override bool Equals(object obj)
        {
            if (!(obj is GTShadowCustomUserEntity other))
            {
                return false;
            }
            // String == compares ordinally, so ids that differ only in case are unequal, while two
            // null ids compare equal.
            return this.Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }
    }
}
