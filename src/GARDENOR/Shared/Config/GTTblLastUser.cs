/*
 * Maps TblLastUser; SaveLastUsedUser replaces its single row, and LoginTime holds DateTime.Now as
 * text in the current culture's format.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARDENOR.Shared.Config
{
    [Table("TblLastUser")]
    public class GTTblLastUser
    {
        [Key]
        public long Id { get; set; }
        public bool LoginSuccess { get; set; }
        public string LoginTime { get; set; }
        [StringLength(255)]
        public string UserName { get; set; }
    }
}
