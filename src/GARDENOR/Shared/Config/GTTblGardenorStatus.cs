/*
 * Maps TblGardenorStatus, where SetGardenorStatus updates or inserts an integer Value under a
 * caller-chosen Id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARDENOR.Shared.Config
{
    [Table("TblGardenorStatus")]
    public class GTTblGardenorStatus
    {
        [Key]
        public long Id { get; set; }

        public int Value { get; set; }
    }
}
