/*
 * Describes a cloneable library record with a library type, a usage owner (UsageId and UsageType)
 * and an optional OriginalId, and adds copying under a new id and resetting its changeable values
 * from another record.
 */
#region Using Directives
using System;
using App_Inventor.DApp.Inventor.Enums;
using Shared.DB.Enums;
#endregion

namespace Database.Model.Templates.System.Dto;

#region Template

public interface IGTInvLibDto : ICloneable {
  #region Properties

  string DisplayName { get; }
  long Id { get; set; }
  GTInvLibType LibType { get; }
  long? OriginalId { get; set; }
  long UsageId { get; set; }
  GTUsageType UsageType { get; set; }

  #endregion

  #region Methods

  IGTInvLibDto Copy(long newId);

  void ResetChangeableValues(IGTInvLibDto dto);

  #endregion
}

#endregion
