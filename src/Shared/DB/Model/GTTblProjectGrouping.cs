/*
 * Maps a TblCustomProjectGroup row with name, description, color, image, group type, lock value
 * and position, and equality and hash use IntId only.
 */
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblCustomProjectGroup")]
public sealed class GTTblProjectGrouping
{
    public string Color { get; set; }

    public string Description { get; set; }

    public int GroupType { get; set; }

    public string Image { get; set; }

    [Key]
    public long IntId { get; set; }

    /// <summary>
    /// Locked is an int here and Pos is a long, while the project association rows use int
    /// positions.
    /// </summary>
    public int Locked { get; set; }

    public string Name { get; set; }

    public long Pos { get; set; }

    public override bool Equals(object obj)
    {
        if (!(obj is GTTblProjectGrouping other))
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
