/*
 * Maps a TblAccessGroup row with group name, comment, image and an OldId value, and equality and
 * hash use IntId only.
 */
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblAccessGroup")]
public sealed class GTTblAccessGroup
{
    /// <summary>
    /// Stored as a plain int rather than as GTYesNo.
    /// </summary>
    public int BlnLocked { get; set; }

    public string Img { get; set; }

    [Key]
    public long IntId { get; set; }

    public long OldId { get; set; }

    public string TxtComment { get; set; }

    public string TxtGroupName { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTTblAccessGroup other))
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
