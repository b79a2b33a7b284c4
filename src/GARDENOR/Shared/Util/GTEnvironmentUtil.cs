/*
 * Publishes the current unit to child processes through three environment variables, taken from
 * the last entry of the global current-unit list and the last unit folder. When units are off, all
 * three are set to empty so values from an earlier call do not linger.
 */
using System;
using System.Linq;
using GARDENOR.Context;
using Shared.Util;

namespace GARDENOR.Shared.Util;

public static class GTEnvironmentUtil {
  public static void SetUnitEnvironmentVariables(string applicationFolder) {
    GTGlobals? globals = GTContextProvider.LazyLoadContext.Globals.Value;
    if (globals.UseUnits()) {
      const string UNIT_NAME = "GARDENOR_UNIT_NAME";
      var currentUnit = globals.CurrentUnits;
      // Reads the last entry, so CurrentUnits must be non-empty here; a null entry or unit gives
      // an empty name.
      Environment.SetEnvironmentVariable(UNIT_NAME, currentUnit[currentUnit.Count - 1]?.Unit?.TxtUnitName ?? string.Empty);
      Environment.SetEnvironmentVariable("GARDENOR_UNIT_DIR", GTAppUtil.GetCurrentUnitFolders(applicationFolder).Last());
      Environment.SetEnvironmentVariable("GARDENOR_UNIT_DIR_NAME", System.IO.Path.GetFileName(GTAppUtil.GetCurrentUnitFolders(applicationFolder).Last()));
    } else {
      Environment.SetEnvironmentVariable("GARDENOR_UNIT_NAME", string.Empty);
      Environment.SetEnvironmentVariable("GARDENOR_UNIT_DIR", string.Empty);
      Environment.SetEnvironmentVariable("GARDENOR_UNIT_DIR_NAME", string.Empty);
    }
  }
}
