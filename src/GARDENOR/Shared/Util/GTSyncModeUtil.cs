/*
 * Turns the application status flags into a short sync-mode label, checked in a fixed priority
 * order: Local, then Network, then the sync states. The first matching flag wins, and no match
 * gives "unknown".
 */
using GARDENOR.Context;

using Shared.AppStatus;

namespace GARDENOR.Shared.Util;

public static class GTSyncModeUtil {
  public static string GetSyncMode() {
    GTAppContext appCtx = GTContextProvider.AppContext;
    if (appCtx.AppStatus.Contains(GTAppStates.Local)) {
      return "local";
    } else if (appCtx.AppStatus.Contains(GTAppStates.Network)) {
      return "network";
    } else if (appCtx.AppStatus.Contains(GTAppStates.SyncEnabled)) {
      return "sync enabled";
    } else if (appCtx.AppStatus.Contains(GTAppStates.SyncDisabled)) {
      return "sync disabled";
    } else if (appCtx.AppStatus.Contains(GTAppStates.SyncPaused)) {
      return "sync paused";
    } else if (appCtx.AppStatus.Contains(GTAppStates.Local)) {
      return "local";
    } else {
      return "unknown";
    }
  }
}
