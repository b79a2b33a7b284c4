/*
 * Maps a row of TblSolidWorksProjectEnvAdd: a named parameter with a value, optionally linked to a
 * project by ProjectId, whose identity comes from its own key.
 */
using PostSharp.Patterns.Model;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblSolidWorksProjectEnvAdd")]
public sealed class GTTblSolidWorksProjectEnvAdd
{
    [Key]
    public long ProjectEnvAddId { get; set; }

    public long? ProjectId { get; set; }

    public string Param { get; set; }

    public string ParamValue { get; set; }

    /// <summary>
    /// Compares only ProjectEnvAddId, so two rows that still have the default key 0 compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is not GTTblSolidWorksProjectEnvAdd project)
            return false;

        return this.ProjectEnvAddId == project.ProjectEnvAddId;
    }

    public override int GetHashCode() { return this.ProjectEnvAddId.GetHashCode(); }
}
