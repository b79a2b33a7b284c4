/*
 * Maps the TblConfig key-value rows; GTUserDb stores its LastSync time and NO_SYNC pause flag here
 * as text values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARDENOR.Shared.Config
{
    [Table("TblConfig")]
    public class GTTblConfig
    {
        [Key]
        public long Id { get; set; }
        [StringLength(255)]
        public string Key { get; set; }
        [StringLength(255)]
        public string Value { get; set; }
    }
}
