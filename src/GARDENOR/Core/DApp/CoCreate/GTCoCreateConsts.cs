/*
 * Holds the display names and process names for the Drafting and Modeling products;
 * GTDraftingConsts reuses the drafting pair.
 */
#region Using Directives
using GARDENOR.Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.CoCreate;

public static class GTCoCreateConsts {
  public const string DraftingName = "Creo Elements/Direct Drafting";
  public const string ModelingName = "Creo Elements/Direct Modeling";
  public const string DraftingProcessName = "me10f";
  public const string ModelingProcessName = "SolidDesigner";
}
