/*
 * Looks up the end date of borrowed Ptc licenses for the given features and version from the
 * starter context's borrowed-license holder.
 */
namespace GARDENOR.Shared.DApp.Creo;
using GARDENOR.Context;
using GARDENOR.Shared.Lics;

public static class GTCreoAppUtil {
  public static DateTime? GetBorrowEndDate(IEnumerable<string> features, int version) {
    return GTContextProvider.LazyLoadContext.StarterContext.Value.BorrowedLicHolder.GetBorrowEndDate(features, GTLicType.Ptc, version);
  }
}
