/*
 * Abstract base for named file syncers that run in three overridable steps: checking requirements,
 * preparing and working. Each step takes a CountdownEvent, and Stop must also be provided. Each
 * application context is taken from GTContextProvider through its own Lazy field, so it is
 * resolved only on first access through its protected property and then reused. AppContext is the
 * exception and is read from the provider on every access. AlwaysUseCheckSum, Disabled and Syncher
 * are left for derived classes to set and read.
 */
using System.Threading;
using GARDENOR.Context;
using GARDENOR.ValidationContext;


namespace GARDENOR.Sync;

public abstract class GTAbstractFileSyncer(string name)
{
    protected bool AlwaysUseCheckSum;
    protected bool Disabled;

    private readonly System.Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
    private readonly System.Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
    private readonly System.Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
    private readonly System.Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
    private readonly System.Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
    private readonly System.Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
    private readonly System.Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
    protected GTFileSyncer Syncher;

    public abstract void DoCheckRequirements(string source, string destination, GTFileSyncer syncher, CountdownEvent doneEvent);
    public abstract void DoPrepareWork(CountdownEvent doneEvent);
    public abstract void DoWork(CountdownEvent doneEvent);

    public abstract void Stop();
    protected GTAppContext AppContext => GTContextProvider.AppContext;
    protected GTGlobals Globals => this._globalsLazy.Value;
    public string Name { get; } = name;

    protected GTStarterContext StarterContext => this._starterContextLazy.Value;

    protected GTSutDatabaseContext SutDbContext => this._sutDbContextLazy.Value;

    protected GTSyncContext SyncContext => this._syncContextLazy.Value;

    protected GTUserContext UserContext => this._userContextLazy.Value;

    protected GTUserDatabaseContext UserDbContext => this._userDbContextLazy.Value;

    protected GTValidationContext ValidationContext => this._validationContextLazy.Value;
}
