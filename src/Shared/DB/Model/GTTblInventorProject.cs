using App_Inventor.DApp.Inventor.Enums;
using Database.Model.System;
using Database.Model.Templates.System;
using Shared.DApp;
using Shared.Enums.SUT;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shared.DB.Model;

/// <summary>
/// Members of this record, including ProjectId and the IGTInvProject interface reached through
/// AsInterface(), are supplied by this aspect.
/// </summary>
[GTInvProjectAspect]
[Table("TblInventorProject")]
public sealed partial class GTTblInventorProject
{
    // Parameterless constructor used by the data-layer (database provider).
    public GTTblInventorProject()
    {
    }

    // Override Equals to compare based on ProjectId property.
    // Attention: 
    //   This is also needed for able remain all things working that
    //   are depending on Equals() without being able to negotiate
    //   this behaviour.
    public override bool Equals(object obj)
    {
        // Any IGTInvProject can match, not only this class, so equality holds across
        // implementations sharing a ProjectId.
        if (obj is not IGTInvProject other)
        {
            return false;
        }

        return this.AsInterface().ProjectId == other.ProjectId;
    }

    // Override GetHashCode to produce a hash code based on ProjectId.
    public override int GetHashCode()
    {
        // Must hash the same key Equals compares, or equal projects land in different hash
        // buckets.
        return this.AsInterface().ProjectId.GetHashCode();
    }
}
