/*
 * Holds the sync service role names and config file naming parts. Each whole file name is
 * CfgFilePrefix plus a part plus CfgFilePostfix; for example gt_service_ + main + .cfg gives
 * MainCfg, and the share part gives ShareCfg.
 */
namespace GARDENOR.Shared.Const;

#region Using Directives

#endregion

public static class GTSyncServerConsts {
  #region Consts

  public const string Satellite = "satellite";
  public const string Main = "main";
  public const string CfgFilePostfix = ".cfg";
  public const string CfgFilePrefix = "gt_service_";
  public const string ShareCfgFilePrefix = "gt_service_share_";
  /// <summary>
  /// ConfDir and ResultsDir start with a backslash and carry no drive or share root, so they are
  /// path tails rather than full paths.
  /// </summary>
  public const string ConfDir = "\\GTSTARTER\\installdepot\\gardenor-service-latest\\conf";
  public const string ResultsDir = "\\GTSTARTER\\installdepot\\gardenor-service-latest\\results";
  public const string MainCfg = "gt_service_main.cfg";
  public const string SatelliteCfg = "gt_service_satellite.cfg";
  public const string ShareCfg = "gt_service_share.cfg";

  #endregion
}
