using System.Collections.ObjectModel;

using GARDENOR.Context;
using GARDENOR.ValidationContext;

namespace GARDENOR.Shared.ViewModel;

/// <summary>
///     This is being used to create a base class that does not do anything special except
///     initialize the context in the constructor. It will be used for the view models that
///     don't have a unique base presently. Until then, this will allow the contexts to be
///     initialized before they are used. This is needed for the global contexts.
/// </summary>
public class GTContextBasedObservableCollection<T> : ObservableCollection<T>
{
    /// <summary>
    /// AppContext is read from the provider on every access, while the other contexts go through
    /// the lazy loader captured at construction.
    /// </summary>
    protected GTAppContext AppContext { get { return GTContextProvider.AppContext; } }
    /// <summary>
    /// Each context is created on first read through its Lazy value, so a subclass that never
    /// touches one never builds it.
    /// </summary>
    protected GTGlobals Globals { get { return _lazyLoader.Globals.Value; } }
    protected GTStarterContext StarterContext { get { return _lazyLoader.StarterContext.Value; } }
    protected GTSutDatabaseContext SutDbContext { get { return _lazyLoader.SutDbContext.Value; } }
    protected GTSyncContext SyncContext { get { return _lazyLoader.SyncContext.Value; } }
    protected GTUserContext UserContext { get { return _lazyLoader.UserContext.Value; } }
    protected GTUserDatabaseContext UserDbContext { get { return _lazyLoader.UserDatabaseContext.Value; } }
    protected GTValidationContext ValidationContext { get { return _lazyLoader.ValidationContext.Value; } }

    private readonly GTLazyLoadContext _lazyLoader;

    /// <summary>
    /// The loader is taken when the collection is built, so the provider must already hold it
    /// before any subclass is constructed.
    /// </summary>
    public GTContextBasedObservableCollection()
    {
        _lazyLoader = GTContextProvider.LazyLoadContext;
    }
}
