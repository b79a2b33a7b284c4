/*
 * Gives an entity an admin user name, a password, a credentials end-of-life time and an unmapped
 * id.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Entities.Model.Templates.System;

#region Template

public interface IGTHasCredentials {
  #region Properties

  string? AdminPassword { get; set; }

  /// <summary>
  /// NotMapped keeps AdminPwdOrgId out of the database mapping, so it is not stored with the
  /// entity.
  /// </summary>
  [NotMapped]
  long AdminPwdOrgId { get; set; }

  string? AdminUserName { get; set; }
  DateTime? CredentialsEol { get; set; }

  #endregion
}

#endregion
