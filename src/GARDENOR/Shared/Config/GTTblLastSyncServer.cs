using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARDENOR.Shared.Config
{
    /// <summary>
    /// Only one row is kept. SaveLastSyncServer clears the table and adds the new server's row.
    /// </summary>
    [Table("TblLastSyncServer")]
    public class GTTblLastSyncServer
    {
        public short CheckSumValid { get; set; }
        [StringLength(255)]
        public string Destination { get; set; }
        [Key]
        public long Id { get; set; }
        [StringLength(255)]
        public string ServerPath { get; set; }
        public int SyncInterval { get; set; }
    }
}
