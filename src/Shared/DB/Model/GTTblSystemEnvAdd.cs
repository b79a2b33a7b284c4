using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

#region environment settings

/// <summary>
/// additional parameter model
/// </summary>
[Table("TblSYSTEMENVADD")]
public sealed class GTTblSystemEnvAdd
{
    #region properties

    /// <summary>
    /// Id of additional parameter
    /// </summary>
    [Key]
    public long IntSystemEnvAddId { get; set; }

    /// <summary>
    /// Id of environment
    /// </summary>
    public long? IntSystemEnvId { get; set; }

    /// <summary>
    /// additional parameter
    /// </summary>
    public string TxtParam { get; set; }

    /// <summary>
    /// additional parameter value
    /// </summary>
    [StringLength(3072)]
    public string TxtParamValue { get; set; }

    #endregion

    #region public & override methods

    /// <summary>
    /// check equals
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        // Any other type, including null and subclasses of other entities, is never equal, so
        // mixed collections do not match across tables.
        if (obj is not GTTblSystemEnvAdd item)
        {
            return false;
        }

        // Equality rests only on the record id, so two unsaved records both holding id 0 compare
        // equal even when their parameters differ.
        return IntSystemEnvAddId == item.IntSystemEnvAddId;
    }

    /// <summary>
    /// hash code
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Hash uses the same id as Equals; changing the id while the record sits in a hash set or
        // dictionary key loses it.
        return IntSystemEnvAddId.GetHashCode();
    }

    #endregion
}

#endregion
