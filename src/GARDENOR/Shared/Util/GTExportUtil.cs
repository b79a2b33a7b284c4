/*
 * Extension methods that map database computer and user entities onto import record types, so
 * exported lists have the shape an import reads back; each list is preallocated to the source
 * count and keeps source order.
 */
using GARDENOR.Shared.Import;
using Shared.DB.Model;
using System.Collections.Generic;

namespace GARDENOR.Shared.Util;

public static class GTExportUtil {
  public static List<GTImportCmp> AsImportCmp(this List<GTComputerEntity> dto) {
    List<GTImportCmp> list = new(dto.Count);
    foreach (GTComputerEntity item in dto) {
      // Only the comment and computer name are carried over; other entity fields are dropped.
      list.Add(new GTImportCmp { DESCRIPTION = item.TxtComment, COMPUTERNAME = item.TxtComputerName });
    }
    return list;
  }

  public static List<GTImportUsr> AsImportUser(this List<GTUserEntity> dto) {
    List<GTImportUsr> list = new(dto.Count);
    foreach (GTUserEntity item in dto) {
      list.Add(new GTImportUsr { ALIAS = item.TxtSutAlias, ALIASLONG = item.TxtSutAliasLong, ALIASSHORT = item.TxtSutAliasShort, DESCRIPTION = item.TxtComment, USERNAME = item.TxtUserName, EMAIL = item.TxtEmail });
    }
    return list;
  }
}
