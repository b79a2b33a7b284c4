/*
 * Base for configuration tasks. It gives each task typed access to the shared contexts: the app
 * context is read from the provider on every access, and the others through lazies taken when the
 * task is built. Only OnDo must be implemented; the validate, before and after steps are empty
 * unless overridden.
 */
using System;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;

namespace GARDENOR.Shared.DApp.Generic;

/// <summary>
/// Base class for configuration tasks run by an application. Derived classes can
/// override the validate, before, do and after steps.
/// </summary>
public abstract class GTGenericTask<A, P, S, M, Lc> : IGTConfigTask<A, P, S, M, Lc>
    where A : class, IGTApp<P, S, M, Lc>
    where P : class, IGTProjectConfiguration
    where S : class, IGTHasStandardSystemEnvs
    where M : class, IGTViewModelHandler
    where Lc : GTAbstractLicenseContext
{
    /// <summary>
    /// Each field keeps the Lazy taken from the provider's lazy-load context when the task is
    /// constructed; the matching property returns its Value on access.
    /// </summary>
    private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
    private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
    private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
    private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
    private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

    /// <summary>
    /// Unlike the others, the app context is not cached and is fetched from the provider on each
    /// read.
    /// </summary>
    protected GTAppContext AppContext { get => GTContextProvider.AppContext; }
    protected GTGlobals Globals { get => _globalsLazy.Value; }
    protected GTStarterContext StarterContext { get => _starterContextLazy.Value; }
    protected GTSutDatabaseContext SutDbContext { get => _sutDbContextLazy.Value; }
    protected GTSyncContext SyncContext { get => _syncContextLazy.Value; }
    protected GTUserContext UserContext { get => _userContextLazy.Value; }
    protected GTUserDatabaseContext UserDbContext { get => _userDbContextLazy.Value; }
    protected GTValidationContext ValidationContext { get => _validationContextLazy.Value; }

    /// <summary>
    /// The one required step; the app calls it for every task when the project starts.
    /// </summary>
    public abstract void OnDo(IGTBasicProject<P, S, Lc> prj, A app);

    /// <summary>
    /// Empty by default so a task overrides only the phases it needs, as the cleanup task does with
    /// OnValidate and OnDo.
    /// </summary>
    public virtual void OnAfterDo(IGTBasicProject<P, S, Lc> prj, A app)
    {
    }

    public virtual void OnBeforeDo(IGTBasicProject<P, S, Lc> prj, A app)
    {
    }

    public virtual void OnValidate(IGTBasicProject<P, S, Lc> prj, A app)
    {
    }
}
