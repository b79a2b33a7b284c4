/*
 * Holds the AutoCad process name, given without a file extension.
 */
namespace GARDENOR.Shared.DApp.AutoCad;

#region Using Directives

#endregion



public static class GTAutoCadConsts {
  #region Constants

  public const string ProcessName = "acad";

  #endregion
}
