using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.ValidationContext;
using Shared.AppStatus;
using Shared.DApp.Generic;

namespace Shared.License {
    /// <summary>
    /// Keeps its own lazy handles to the shared contexts, so no context is created until a member
    /// first reads it.
    /// </summary>
    public abstract class GTAbstractLicenseContext : IGTLicenseContext, IGTHasFlexLicense {
        private readonly List<string> _failedLicenses = new();
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

        /// <summary>
        /// Derived classes must assign this before any education check runs; a null delegate throws
        /// on call.
        /// </summary>
        protected Func<bool> CheckEducationFunction;

        protected GTAppContext AppContext => GTContextProvider.AppContext;
        /// <summary>
        /// Always equals the feature name of the derived class.
        /// </summary>
        public string ApplicationName => GetFeature();

        protected GTGlobals Globals => _globalsLazy.Value;

        protected GTStarterContext StarterContext => _starterContextLazy.Value;

        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

        protected GTSyncContext SyncContext => _syncContextLazy.Value;

        protected GTUserContext UserContext => _userContextLazy.Value;

        protected GTUserDatabaseContext USerDbContext => _userDbContextLazy.Value;

        protected GTValidationContext ValidationContext => _validationContextLazy.Value;

        public string GetVersion() {
            // The same fixed version is returned for every derived context.
            return "11.0";
        }

        public abstract string GetFeature();

        /// <summary>
        /// Instead of using feature license and disabling specific features we will always be under license control.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool IsUnderLicenseControl() {
            return true;
        }

        /// <summary>
        /// Switch license to education with education check.
        /// </summary>
        /// <returns>Returns whether the license is valid in education mode.</returns>
        public virtual bool SwitchToEducation() {
            return true;
        }

        /// <summary>
        /// Check whether the context is an educational license
        /// </summary>
        /// <returns>True if education mode and education license is set otherwise false</returns>
        public virtual bool HasEducationLicense() {
            // Ignores the application state; CheckEducationLicenseContext is the check that looks
            // at it.
            return CheckEducationFunction();
        }

        /// <summary>
        /// Duplicates are kept and listed again, in the order they were added.
        /// </summary>
        public void AddFailedLicense(string lic) {
            _failedLicenses.Add(lic);
        }

        public string GetFailedLicenses() {
            // An empty list gives an empty string; for example "a" and "b" give "a, b".
            return string.Join(", ", _failedLicenses.ToArray());
        }

        public void ResetFailedLicense() {
            _failedLicenses.Clear();
        }

        /// <summary>
        /// Check license context whether it is education or not.
        /// </summary>
        /// <returns>Returns true if education mode is not active or license is valid for education mode otherwise false.</returns>
        public bool CheckEducationLicenseContext() {
            // Outside education state this passes for any license; inside it, the education check
            // decides.
            return !AppContext.AppStatus.Contains(GTAppStates.Education) || CheckEducationFunction();
        }
    }
}
