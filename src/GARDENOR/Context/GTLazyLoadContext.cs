/*
 * Bundles deferred handles to eight shared contexts so callers can reach any of them without
 * creating it up front. The constructor only stores the Lazy wrappers it is given. Nothing is
 * resolved until a property's Value is read, and each wrapper returns that same instance on later
 * reads.
 */
using System;
using GARDENOR.Context;
using GARDENOR.ValidationContext;

namespace GARDENOR.Context;

public class GTLazyLoadContext
{
    public GTLazyLoadContext(Lazy<GTGlobals> globals,
        Lazy<GTSyncContext> syncContext,
        Lazy<GTSutDatabaseContext> dbContext,
        Lazy<GTStarterContext> starterContext,
        Lazy<GTUserContext> userContext,
        Lazy<GTValidationContext> validationContext,
        Lazy<GTSystemEnvHandler> systemEnvContext,
        Lazy<GTUserDatabaseContext> userDatabaseContext
    )
    {
        // Assignment order has no effect, since storing a Lazy does not evaluate it.
        UserDatabaseContext = userDatabaseContext;
        Globals = globals;
        SyncContext = syncContext;
        SutDbContext = dbContext;
        StarterContext = starterContext;
        UserContext = userContext;
        ValidationContext = validationContext;
        SystemEnvContext = systemEnvContext;
    }

    public Lazy<GTGlobals> Globals { get; }

    public Lazy<GTStarterContext> StarterContext { get; }
    public Lazy<GTSutDatabaseContext> SutDbContext { get; }


    public Lazy<GTSyncContext> SyncContext { get; }

    public Lazy<GTSystemEnvHandler> SystemEnvContext { get; }

    public Lazy<GTUserContext> UserContext { get; }

    public Lazy<GTUserDatabaseContext> UserDatabaseContext { get; }
    public Lazy<GTValidationContext> ValidationContext { get; }
}
