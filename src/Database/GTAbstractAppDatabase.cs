/*
 * Base class for app-specific databases, typed on the app's system-env interface I. It gives
 * subclasses access to the shared contexts, each loaded on first use of its property.
 * GetMergedSystemEnvs merges an env with tree-view units and attaches the current standard env.
 * GetSystemEnv loads a stored env by id and falls back to a created instance. Subclasses decide
 * how new and merged system envs are created.
 */
using Database.Model.System;
using GARDENOR;
using GARDENOR.Context;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Util;
using GARDENOR.ValidationContext;
using NLog;
using Shared.DB.DTO;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Database
{
    public abstract class GTAbstractAppDatabase<I> :
        Model.Templates.System.IGTCreatesSystemEnvs
        where I : class, Model.Templates.System.IGTHasStandardSystemEnvs, Model.Templates.System.IGTHasIdentifier
    {
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        /// <summary>
        /// Each property reads its Lazy's Value, so a context is resolved only when first used.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        /// <summary>
        /// AppContext is read from the provider on every access, not through a Lazy.
        /// </summary>
        protected GTAppContext AppContext => GTContextProvider.AppContext;

        protected GTGlobals Globals => _globalsLazy.Value;
        protected GTStarterContext StarterContext => _starterContextLazy.Value;
        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        protected GTSyncContext SyncContext => _syncContextLazy.Value;
        protected GTUserContext UserContext => _userContextLazy.Value;
        protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;
        protected GTValidationContext ValidationContext => _validationContextLazy.Value;
        public I GetMergedSystemEnvs(I getSysEnv, IEnumerable<GTTreeViewUnitItemDto> units)
        {
            var sysEnv = GTSystemEnvUtil.MergeSystemEnvs(getSysEnv, units);
            // Whatever standard env the input or units carried is replaced by the one the
            // validation context's handler returns.
            sysEnv.StandardSystemEnvs = ValidationContext.SystemEnvHandler.GetSysEnv<Model.Templates.System.IGTStandardSystemEnvs>();
            return sysEnv;
        }


        public I GetSystemEnv(long systemEnvId)
        {
            // The whole cache is scanned, and the first env whose SystemEnvId matches is taken.
            var sysEnv = SutDbContext.Db.GetCache<I>().ToList().Find(x => x.SystemEnvId == systemEnvId);
            if (sysEnv == null)
            {
                sysEnv = GTClassUtil.GetInstancesForType<I>(typeof(I))[0];
            }
            return sysEnv;
        }
        /// <summary>
        /// Forwards to GTAbstractDataBase.MapTo so subclasses can map without naming that class.
        /// </summary>
        protected static T MapTo<S, T>(S src) => GTAbstractDataBase.MapTo<S, T>(src);

        public abstract Model.Templates.System.IGTSystemEnvs CreateNewSysEnv();

        public abstract Model.Templates.System.IGTSystemEnvs CreatesSystemEnvs(IEnumerable<GTTreeViewUnitItemDto> units);
    }
}
