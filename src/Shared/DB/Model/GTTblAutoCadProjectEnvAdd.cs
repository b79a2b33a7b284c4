/*
 * Maps rows of table TblAutoCadProjectEnvAdd to a parameter name and value linked to a project by
 * a nullable ProjectId. Equality and hashing use only the key ProjectEnvAddId, so the Param and
 * ParamValue contents never affect identity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblAutoCadProjectEnvAdd")]
public sealed class GTTblAutoCadProjectEnvAdd
{
    #region props

    public string Param
    {
        get;
        set;
    }

    public string ParamValue
    {
        get;
        set;
    }

    /// <summary>
    /// Primary key and the only value Equals and GetHashCode read.
    /// </summary>
    [Key]
    public long ProjectEnvAddId
    {
        get;
        set;
    }

    public long? ProjectId
    {
        get;
        set;
    }

    #endregion

    #region public fct      ---------------------------------------------------

    /// <summary>
    /// True for any two instances with the same key, even when Param, ParamValue or ProjectId
    /// differ.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is GTTblAutoCadProjectEnvAdd a && ProjectEnvAddId == a.ProjectEnvAddId;
    }

    public override int GetHashCode()
    {
        return ProjectEnvAddId.GetHashCode();
    }

    #endregion
}
