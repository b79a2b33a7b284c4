/*
 * Resolves and creates the per-user folder GALRORA/GENIUS_TOOLS/GARDENOR/<environment> under the
 * app data folder. When no app data folder is found it falls back to the user home, and it uses
 * "unknown" when there is no environment name.
 */
using GARDENOR.Context;

using NLog;

using Shared.AppStatus;
using Shared.Util;

using System;
using System.IO;

namespace GARDENOR.Shared.Util;

internal static class GTStageUtil {
  private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

  internal static string GetUserAppFolderWithStage(bool appendModeFolder = false) {
    var sAppData = GTAppUtil.GetAppData();
    var app = GTAppUtil.GetAppSystem();

    if (sAppData == null) {
      sAppData = GTAppUtil.GetUserHome();
      Logger.Warn("Can not detect APPDATA folder, falling back to UserHome {0}", sAppData);
    }

    if (app == null) {
      app = "unknown";
      Logger.Warn("Can not detect environment name fall back to unknown");
    }

    if (!appendModeFolder) {
      var folder = GTFileUtil.PathCombine(sAppData, "GALRORA", "GENIUS_TOOLS", "GARDENOR", app);
      if (!GTFileUtil.DirectoryExists(folder)) {
        Directory.CreateDirectory(folder);
      }
      return folder;
    } else {
      // With appendModeFolder, a subfolder is added: Configurator when the app status holds Admin,
      // otherwise Starter.
      var mode = GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.Admin) ? "Configurator" : "Starter";
      var folder = GTFileUtil.PathCombine(sAppData, "GALRORA", "GENIUS_TOOLS", "GARDENOR", app, mode);
      if (!GTFileUtil.DirectoryExists(folder)) {
        Directory.CreateDirectory(folder);
      }
      return folder;
    }
  }
}
