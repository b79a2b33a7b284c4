/*
 * Base for view models that adds PostSharp's automatic change notification and protected shortcuts
 * to the shared application contexts.
 */
using GARDENOR;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using GARDENOR.Shared.ViewModel.Base;
using PostSharp.Patterns.Model;

namespace Shared.ViewModel {
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public abstract class GTBindableBase : GTAbstractBindableBase {
        /// <summary>
        /// Captures the provider's lazy-load context once per instance; each context property below
        /// reads its Lazy Value on access, so no context is resolved until that property is first
        /// read.
        /// </summary>
        private readonly GTLazyLoadContext _lazyLoader = GTContextProvider.LazyLoadContext;

        /// <summary>
        /// AppContext is read from the provider on each access rather than through the lazy loader.
        /// </summary>
        protected GTAppContext AppContext => GTContextProvider.AppContext;

        protected GTGlobals Globals => _lazyLoader.Globals.Value;

        protected GTStarterContext StarterContext => _lazyLoader.StarterContext.Value;

        protected GTSutDatabaseContext SutDbContext => _lazyLoader.SutDbContext.Value;

        protected GTSyncContext SyncContext => _lazyLoader.SyncContext.Value;

        protected GTUserContext UserContext => _lazyLoader.UserContext.Value;

        protected GTUserDatabaseContext UserDbContext => _lazyLoader.UserDatabaseContext.Value;

        protected GTValidationContext ValidationContext => _lazyLoader.ValidationContext.Value;
    }
}
