/*
 * Gives every application definition its shared state: name, release, version, software type,
 * automatic project group, an error object, and the application state that marks its sync as
 * running. Derived classes supply discovery, comparable versions and range checks. The simple
 * getters return the stored fields.
 */
using System;
using System.Collections.Generic;
using GARDENOR.Shared.Util;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Extensions;

namespace GARDENOR.Shared.DApp.Generic
{
    /// <summary>
    /// Portable definition of an application
    /// </summary>
    public abstract class GTAbstractDefinition : IGTAppDefinition
    {
        protected GTProjectGroup AutoGroup { get; set; }
        public string Name { get; set; }
        public string Release { get; set; }
        protected string SoftwareType { get; set; }
        protected string Version { get; set; }

        /// <summary>
        /// Fixed at construction; the parameterless constructor uses IgnoreSnycFlags.
        /// </summary>
        private readonly GTAppStates _syncRunningFlag;
        private GTErrorObject _errorObject;

        protected GTAbstractDefinition(GTAppStates syncRunningFlag)
        {
            _syncRunningFlag = syncRunningFlag;
        }

        protected GTAbstractDefinition() : this(GTAppStates.IgnoreSnycFlags)
        {
        }

        public abstract IEnumerable<IGTAppDefinition> FindAll();

        public virtual GTProjectGroup GetAutoGroup()
        {
            return AutoGroup;
        }
        public abstract long GetComparableRelease();
        public abstract long GetComparableVersion();
        public virtual string GetName()
        {
            return Name;
        }

        public virtual string GetRelease()
        {
            return Release;
        }

        public GTAppStates GetSyncRunningFlag()
        {
            return _syncRunningFlag;
        }

        public virtual string GetVersion()
        {
            return Version;
        }

        public bool HasErrors()
        {
            // Any severity other than Ok counts here, including Warning. The application class, by
            // contrast, does not count warnings as errors.
            return _errorObject != null && _errorObject.Severity != GTErrorObject.GTSeverity.Ok;
        }

        public abstract bool IsHigherThan(string lowest);
        public abstract bool IsLowerThan(string highest);

        public string GetSoftwareType()
        {
            return SoftwareType;
        }


        /// <inheritdoc />
        public void SetError(GTErrorObject error)
        {
            _errorObject = error;
        }
    }
}
