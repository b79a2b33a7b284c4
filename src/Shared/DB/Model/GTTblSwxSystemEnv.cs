using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Database.Model.System;
using Database.Model.Templates.System;
using Shared.Enums.SUT;

namespace Shared.DB.Model;

/// <inheritdoc />
[Table("TblSYSTEMSWX")]
[GTSwxSystemEnvsAspect]
public sealed partial class GTTblSwxSystemEnv
{
    #region Identifier

    ///<inheritdoc />
    public override bool Equals(object obj) =>
        obj is IGTSwxSystemEnvs a && this.AsInterface().Id == a.Id;

    ///<inheritdoc />
    public override int GetHashCode() =>
        this.AsInterface().Id.GetHashCode();

    #endregion Identifier
}
