/*
 * Maps a TblShadowCustomGroup row with name, description and the selection and lock flags. Equals
 * and GetHashCode use the string Id, not the IntId key.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model
{
    [Table("TblShadowCustomGroup")]
    public class GTShadowCustomGroupEntity
    {
        public string Description { get; set; }

        public string Id { get; set; }

        [Key]
        public long IntId { get; set; }

        public GTYesNo IsSelected { get; set; }

        public GTYesNo Locked { get; set; }

        public string Name { get; set; }


        public override bool Equals(object obj)
        {
            if (!(obj is GTShadowCustomGroupEntity other))
            {
                return false;
            }
            return this.Id == other.Id;
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, and two instances with a null Id are equal because null ==
            // null holds for strings.
            return Id?.GetHashCode() ?? 0;
        }
    }
}
