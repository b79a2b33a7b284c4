/*
 * Re-exposes the drafting name and process name from GTCoCreateConsts, so both classes always hold
 * the same values.
 */
#region Using Directives
using GARDENOR.Core.DApp.CoCreate;
#endregion

namespace GARDENOR.Core.DApp.CedDrafting;

public static class GTDraftingConsts {
  public const string DraftingName = GTCoCreateConsts.DraftingName;
  public const string DraftingProcessName = GTCoCreateConsts.DraftingProcessName;
}
