/*
 * Base for project creators: it keeps the builder passed to the constructor and exposes the
 * application contexts that subclasses use, while Copy and CreateNew are left to each subclass.
 * Each context is held as a Lazy taken from GTContextProvider.LazyLoadContext when the creator is
 * built. Its Value is resolved only the first time the matching protected property is read.
 */
#region

using System;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Shared.DApp;
using Shared.DApp.Generic;

#endregion

namespace GARDENOR.Shared.DApp.Generic {
    public abstract class GTAbstractProjectCreator<B, Pc> : IGTProjectCreator where B : IGTProjectBuilder<Pc> where Pc : IGTProjectConfiguration {
        public B Builder { get; }
        /// <summary>
        /// Only the Lazy wrappers are fetched here; reading a property such as Globals is what asks
        /// for the Value.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        protected GTGlobals Globals => _globalsLazy.Value;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        protected GTStarterContext StarterContext => _starterContextLazy.Value;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        protected GTSyncContext SyncContext => _syncContextLazy.Value;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        protected GTUserContext UserContext => _userContextLazy.Value;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        protected GTUserDatabaseContext USerDbContext => _userDbContextLazy.Value;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        protected GTValidationContext ValidationContext => _validationContextLazy.Value;

        /// <summary>
        /// Builder is set once here and is read-only afterwards.
        /// </summary>
        protected GTAbstractProjectCreator(B builder) {
            Builder = builder;
        }

        public abstract IGTGenericProject Copy(object tpl);
        public abstract void CreateNew(GTProjectGroup group);
    }
}
