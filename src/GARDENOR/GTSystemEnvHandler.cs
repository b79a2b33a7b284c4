/*
 * Builds and caches global settings objects, one per settings interface, and hands them out by
 * type. The first GetSysEnv call on an empty cache, or any Reset, runs a full recalculation. That
 * recalculation refreshes the login provider, merges the standard settings over the current units,
 * and then collects settings from every discovered creator, each linked back to the standard
 * settings. As side effects it broadcasts whether support is shown, and it may request a restart.
 */
#nullable enable
using GARDENOR.ValidationContext;
using GARDENOR.Auth;
using NLog;
using System.Collections.Generic;
using System;
using Database.Model.Templates.System;
using Database.Model.System;
using Shared.AppStatus;
using GARDENOR.Shared.Util;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System.Linq;
using Shared.DB.DTO;
using GARDENOR.Context;
using Shared.DB.Model;
using Shared.Extensions;
using PostSharp.Patterns.Threading;

namespace GARDENOR
{
    public class GTSystemEnvHandler
    {
        #region Properties and Fields

        /// <summary>
        /// Keyed by the first interface of each settings object's runtime type; CalcEnvSettings
        /// clears and refills it.
        /// </summary>
        Dictionary<Type, IGTSystemEnvs> _productSystemEnvs;

        #endregion Properties and Fields

        #region Constructors

        /// <summary>
        /// Creates the system env handler.
        /// </summary>
        public GTSystemEnvHandler()
        {
            Init();
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns global system settings
        /// </summary>
        /// <typeparam name="T">The type of the setting wanted</typeparam>
        [Dispatched]
        public T GetSysEnv<T>()
        {
            // The standard settings are always stored after a successful calculation, so this
            // recalculation runs only once until Reset.
            if (_productSystemEnvs.IsNullOrEmpty())
                CalcEnvSettings();

            // When no entry exists for T, sysEnv stays null and null is returned.
            _productSystemEnvs.TryGetValue(typeof(T), out IGTSystemEnvs? sysEnv);
            return (T?)sysEnv!;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Resets and recalculates the environment settings.
        /// </summary>
        [Dispatched]
        public void Reset()
        {
            _productSystemEnvs.Clear();
            CalcEnvSettings();
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// Calcs the environment settings.
        /// </summary>
        [Dispatched]
        void CalcEnvSettings()
        {
            _productSystemEnvs.Clear();
            // Runs before the merge because it reads the stored standard settings with id 1
            // directly from the database.
            bool _authHandlerChanged = SetAuthProviderHandler();
            List<GTTreeViewUnitItemDto> unitStack = GTSystemEnvUtil.LoadCurrentUnits();
            IGTStandardSystemEnvs stdEnvSettings = new GTTblSystemEnv().AsInterface();
            GTSystemEnvUtil.MergeSystemEnvs(stdEnvSettings, unitStack);
            var ss = stdEnvSettings.DisableSupport;
            // Support is shown when DisableSupport is No or Inherit; Yes hides it.
            GTMessenger.Send(new GTShowSupport(ss == GTYesNo.No || ss == GTYesNo.Inherit));
            // Registered under its first interface, which is the type callers pass to GetSysEnv.
            _productSystemEnvs[stdEnvSettings.GetType().GetInterfaces()[0]] = stdEnvSettings;

            foreach (var item in GTClassUtil.GetInstancesForType<IGTCreatesSystemEnvs>(typeof(IGTCreatesSystemEnvs)).Where(x => x != null))
            {
                try
                {
                    // Each creator gets the same unit stack that the standard settings were merged
                    // from.
                    var res = item.CreatesSystemEnvs(unitStack);
                    // A creator returning null contributes nothing.
                    if (res == null)
                        continue;

                    (res as IGTHasStandardSystemEnvs).StandardSystemEnvs = stdEnvSettings;
                    // If two creators yield the same first interface, the later one replaces the
                    // earlier entry.
                    _productSystemEnvs[res.GetType().GetInterfaces()[0]] = res;
                }
                catch (Exception)
                {
                    // A failing creator is logged and skipped, so the rest are still built.
                    LogManager.GetCurrentClassLogger().Error("Can not create global settings for {0}", item.GetType().Name);
                }
            }
            // A changed login provider forces a restart, except while the app is in Admin state.
            if (_authHandlerChanged && !GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.Admin))
                GTMessenger.Send(new GTDoRestartMessage(false));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// Creates the settings store.
        /// </summary>
        [Dispatched]
        void Init()
        {
            _productSystemEnvs = new();
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// Sets the Auth for login type
        /// </summary>
        [Dispatched]
        bool SetAuthProviderHandler() 
        { 
            var authHandler1 = GTContextProvider.LazyLoadContext.StarterContext.Value;
            var authProv = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetSystemEnv<IGTStandardSystemEnvs>(1)?.AuthProvider;
            // Only the exact value "Windows User" selects LDAP; any other value, including null,
            // goes to the custom provider.
            IGTAuthProvider a = authProv == "Windows User" ? new GTLdapAuthProvider() : new GTCustomAuthProvider(authProv);
            // With no previous handler, as on the first call, this counts as no change, so no
            // restart is requested.
            bool _authHandlerChanged = authHandler1.AuthProviderHandler != null && (authHandler1.AuthProviderHandler.GetType() != a.GetType() || authHandler1.AuthProviderHandler.ProviderName != a.ProviderName);
            authHandler1.AuthProviderHandler = a;
            return _authHandlerChanged;
        }
        #endregion Methods
    }
}
