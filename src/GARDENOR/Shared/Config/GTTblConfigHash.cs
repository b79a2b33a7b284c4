/*
 * Maps TblConfigHash rows that GenerateNewHashes creates and CheckOutLicense consumes; each Hash
 * holds a GUID string, whose 36 characters fit the limit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARDENOR.Shared.Config
{
    [Table("TblConfigHash")]
    public class GTTblConfigHash
    {
        [StringLength(100)]
        public string File { get; set; }
        [StringLength(36)]
        public string Hash { get; set; }
        [Key]
        public long Id { get; set; }
    }
}
