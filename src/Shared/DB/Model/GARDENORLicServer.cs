/*
 * Maps a TblGARDENORLicServer row, keyed by Id, holding the tenant, environment, comment and
 * server-list fields of a license server entry. Equality and hashing use Id alone, and
 * SetToDefault fills every other field in place.
 */
using Shared.Enums.SUT;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

[Table("TblGARDENORLicServer")]
public sealed class GARDENORLicServer
{
    public GTYesNo Active { get; set; }

    public string Comment { get; set; }

    [Key]
    public long Id { get; set; }

    /// <summary>
    /// Limits the stored text to 4000 characters.
    /// </summary>
    [StringLength(4000)]
    public string MainServers { get; set; }

    public long SystemEnvId { get; set; }

    public string TenantId { get; set; }

    public string TenantShortName { get; set; }

    public override bool Equals(object obj)
    {
        if (!(obj is GARDENORLicServer other))
        {
            return false;
        }
        return this.Id == other.Id;
    }

    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>
    /// Resets every field except Id and returns the same instance, so it can be chained, as in new
    /// GARDENORLicServer().SetToDefault().
    /// </summary>
    public GARDENORLicServer SetToDefault()
    {
        Active = GTYesNo.No;
        Comment = String.Empty;
        MainServers = string.Empty;
        SystemEnvId = 1L;
        TenantId = "0";
        TenantShortName = "0";
        return this;
    }
}
