/*
 * Maps a TblUnit row with name, comment, config path, unit type, child types and an optional
 * system environment id. Equality and hash depend on IntId only.
 */
using Shared.Enums.SUT;
using PostSharp.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblUnit")]
public sealed class GTUnit
{
    public GTYesNo BlnLocked { get; set; }

    public string ChildTyps { get; set; }

    [Key]
    public long IntId { get; set; }

    /// <summary>
    /// Nullable, so a unit need not belong to a system environment.
    /// </summary>
    public long? IntSysEnvId { get; set; }

    public string TxtComment { get; set; }

    public string TxtConfigPath { get; set; }

    public string TxtUnitName { get; set; }

    public string UnitTyp { get; set; }


    public override bool Equals(object obj)
    {
        if (!(obj is GTUnit other))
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
