/*
 * Decides whether auto-project definitions are built. Three checks must all pass: the command line
 * must lack "gardenor:admin", the user must be allowed to see auto projects, and the auto-project
 * license check must succeed.
 */
namespace GARDENOR.Shared.DApp.Generic;

#nullable enable

using System;
using AutoProjectApp.DApp;
using Shared.DApp.Generic.Builder;

using Context;
using ValidationContext;

using static Context.GTContextProvider;


public abstract class GTAutoProjectDefinitionBuilder : GTAbstractDefinitionBuilder
{

    #region Private fields

    /// <summary>
    /// Both contexts load lazily, on the first IsActive call that needs them.
    /// </summary>
    private readonly Lazy<GTStarterContext> _starterContextLazy = LazyLoadContext.StarterContext;
    private readonly Lazy<GTUserContext> _userContextLazy = LazyLoadContext.UserContext;

    #endregion Private fields

    #region Private properties

    private GTStarterContext StarterContext => _starterContextLazy.Value;
    private GTUserContext UserContext => _userContextLazy.Value;

    #endregion Private properties

    #region Protected methods

    protected override bool IsActive()
    {
        // The && short-circuits, so the license check runs only after the admin flag and the
        // user-rights check pass.
        return !AppContext.CmdArgs.ContainsKey("gardenor:admin") && UserContext.UserRights.CanSeeAutoProject && StarterContext.LicenseManager.CheckLicense(new GTAutoProjectLicenseContext(), false);
    }


    #endregion Protected methods
}
