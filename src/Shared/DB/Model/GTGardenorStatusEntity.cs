using Shared.DB.Enums;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

/// <summary>
/// Status entry of kind GardenorStatusType. It carries both a numeric IntValue and a text TxtValue, and
/// readers choose one according to the type.
/// </summary>
[Table("TblGardenorStatus")]
public sealed class GTGardenorStatusEntity
{
    public GTGardenorStatus GardenorStatusType { get; set; }

    [Key]
    public long IntId { get; set; }

    public int IntValue { get; set; }

    public string TxtValue { get; set; }

    /// <summary>
    /// Rows are equal when their IntId keys match.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is GTGardenorStatusEntity other))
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
