/*
 * Maps a TblMultiUnitAggregation row that links the unit UnitId under the ancestor AncestorId,
 * with a visibility bool and a GTYesNo lock flag. Equality and hash depend only on IntId.
 */
using Shared.Enums.SUT;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model
{
    [Table("TblMultiUnitAggregation")]
    public sealed class GTMultiUnitEntity
    {
        public long AncestorId { get; set; }

        [Key]
        public long IntId { get; set; }

        /// <summary>
        /// A plain bool, unlike Locked, which uses GTYesNo.
        /// </summary>
        public bool IsVisible { get; set; }

        public GTYesNo Locked { get; set; }

        public long UnitId { get; set; }


        public override bool Equals(object obj)
        {
            if (!(obj is GTMultiUnitEntity other))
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
}
