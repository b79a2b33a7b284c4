/*
 * Answers access questions for the current user and machine, using the lazily loaded database
 * context and auth provider. Unit checks match the unit's stored computer or user names either
 * case-insensitively or as whole-string regular expressions. Project checks try standard access
 * first, then fall back to role aggregations tested against user, computer and auth group ids.
 * Errors in the unit checks are swallowed and read as no rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Shared.Util;

public static class GTRightUtil {
  public static bool AuthGroupHasUnitRights(long unitId) {
    return GTContextProvider.LazyLoadContext.StarterContext.Value.AuthProviderHandler.AuthGroupHasUnitRights(unitId);
  }

  public static bool CheckHasProjectRights(long prjId, GTProjectType prjType) {
    var sutcontext = GTContextProvider.LazyLoadContext.SutDbContext.Value;
    // Standard access short-circuits, so the role and id lookups run only when it is denied.
    if (sutcontext.Db.CheckPrjStandardAccess(prjId, prjType)) return true;
    var roleIds = sutcontext.Db.GetRolesPerPrjAggregation(prjId, prjType);
    var userIds = sutcontext.Db.GetCurrentUserIds();

    var computerIds = sutcontext.Db.GetCurrentComputerIds();

    var authGroupIds = GTContextProvider.LazyLoadContext.StarterContext.Value.AuthProviderHandler.GetAuthGroupIdsForCurrentUser();
    // Needs at least one aggregation whose roles all match; e.g. aggregations [[1,2],[3]] pass if
    // role 3 alone matches. No aggregations gives false, while an empty aggregation passes.
    return roleIds.Any(roleIds => roleIds.All(x => CheckIsRoleMember(x, userIds, computerIds, authGroupIds)));
  }

  public static bool ComputerHasUnitRights(long unitId, string computername = null) {
    var sutcontext = GTContextProvider.LazyLoadContext.SutDbContext.Value;
    try {
      return sutcontext.Db.GetComputerForUnit(unitId)
          .FirstOrDefault(x => {
            // The name defaults to the machine name. Each stored name also serves as an anchored
            // pattern, so a stored "PC-.*" matches "PC-01".
            if (string.Equals(x.TxtComputerName, computername ?? Environment.MachineName, StringComparison.OrdinalIgnoreCase))
              return true;
            if (new System.Text.RegularExpressions.Regex("^" + x.TxtComputerName + "$")
              .Matches(computername ?? Environment.MachineName).Count > 0) return true;

            return false;
          }) != null;
    } catch {
      return false;
    }
  }

  public static bool UserHasUnitRights(long unitId, string username = null) {
    var sutcontext = GTContextProvider.LazyLoadContext.SutDbContext.Value;
    try {
      return sutcontext.Db.GetUsersForUnit(unitId).FirstOrDefault(
              x => {
                // A user row with id -1 grants the unit to every user, whatever the name.
                return string.Equals(x.TxtUserName, username ?? GTAppUtil.GetUserName(), StringComparison.OrdinalIgnoreCase) || x.IntUserId == -1 ||
                    new System.Text.RegularExpressions.Regex("^" + x.TxtUserName + "$")
                .Matches(username ?? GTAppUtil.GetUserName()).Count > 0;
              }) !=
          null;
    } catch {
      return false;
    }
  }

  private static bool CheckIsRoleMember(long? roleId, List<long> userIds, List<long> computerIds, List<long> authGroupIds) {
    var sutcontext = GTContextProvider.LazyLoadContext.SutDbContext.Value;
    // Membership of user id -1 applies to everyone, so it is tested before the current user's own
    // ids.
    if (sutcontext.Db.CheckIsRoleMember(roleId, new() { -1 }, global::Shared.DB.Enums.GTAccessType.User)) return true;
    if (sutcontext.Db.CheckIsRoleMember(roleId, userIds, global::Shared.DB.Enums.GTAccessType.User)) return true;
    if (sutcontext.Db.CheckIsRoleMember(roleId, computerIds, global::Shared.DB.Enums.GTAccessType.Computer)) return true;
    // Auth group ids are checked under whichever access type the auth provider reports.
    if (sutcontext.Db.CheckIsRoleMember(roleId, authGroupIds, GTContextProvider.LazyLoadContext.StarterContext.Value.AuthProviderHandler.GetAccessType())) return true;
    return false;
  }
}
