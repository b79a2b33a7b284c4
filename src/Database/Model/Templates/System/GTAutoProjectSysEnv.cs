/*
 * Maps the TblAutoProjectSystemEnv table to a class that links a row to standard system
 * environment values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Database.Model.Templates.System;

/// <summary>
///     AutoProjectSystemEnv
/// </summary>
[Table("TblAutoProjectSystemEnv")]
public class GTAutoProjectSysEnv : IGTAutoProjectSystemEnvs, IGTHasStandardSystemEnvs,
    IGTHasDefaults<IGTAutoProjectSystemEnvs>, IGTHasIdentifier
{
    [Required]
    public long Id { get; set; }

    public IGTStandardSystemEnvs StandardSystemEnvs { get; set; }

    public long SystemEnvId { get; set; }

    /// <summary>
    /// Returns this same instance unchanged; no property is reset.
    /// </summary>
    public IGTAutoProjectSystemEnvs SetToDefault()
    {
        return this;
    }
}
