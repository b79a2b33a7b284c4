/*
 * Maps a TblCOMPUTER row holding a computer's name, lock flag, comment and optional group id, and
 * its identity comes from IntComputerId alone.
 */
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblCOMPUTER")]
public sealed class GTComputerEntity
{
    public GTYesNo BlnLocked { get; set; }

    public long? IntComputerGroupId { get; set; }

    [Key]
    public long IntComputerId { get; set; }

    public string TxtComment { get; set; }

    public string TxtComputerName { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTComputerEntity other))
        {
            return false;
        }
        // Instances with the same IntComputerId but different names still compare equal.
        return this.IntComputerId == other.IntComputerId;
    }

    public override int GetHashCode()
    {
        return IntComputerId.GetHashCode();
    }
}
