/*
 * Nine message kinds; None comes first, so it gets the default value zero.
 */
namespace Shared.Const;

public enum GTShowMessageConst
{
    None,
    ConstMode,
    CreoLicAnalyze,
    Project,
    Sync,
    Upgrade,
    CreateLocalCopy,
    RestartLocal,
    Login
}
