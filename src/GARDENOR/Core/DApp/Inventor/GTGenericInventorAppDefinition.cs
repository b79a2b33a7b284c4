/*
 * Describes an Inventor installation by passing version, release, language, path and registry
 * queries to an injected IGTInventorStrategy, which the constructor links back to this definition.
 * Version bounds compare the strategy's comparable number with a string that the same strategy
 * converts, so both sides of each comparison use one numbering scheme.
 */
using System.Collections.Generic;
using App_Inventor.DApp.Inventor.Enums;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums;
using Shared.Extensions;
using Shared.Messages.Impl;

namespace GARDENOR.Core.DApp.Inventor
{
    public abstract class GTGenericInventorAppDefinition: GARDENOR.Shared.DApp.Generic.GTAbstractDefinition,IGTInventorDefinition
    {
        /// <summary>
        /// Fixed executable name that the constructor copies into Exe; the strategy's GetExecFile
        /// is a separate call.
        /// </summary>
        private const string ExeName = "Inventor.exe";

        public string CommonInvFolder { get; set; }

        protected int ComparableVersion { get; }

        public string DisplayName { get; set; }

        public string Exe { get; }

        public string InventorFolder { get; set; }

        public IGTInventorStrategy Strategy { get; }

        protected GTGenericInventorAppDefinition(IGTInventorStrategy strategy, string releaseString) :
            base(GTAppStates.InventorSyncRunning)
        {
            // The strategy is stored before it is given this definition, and SetDefinition runs
            // before Release, AutoGroup, Name and Exe are assigned, so anything the strategy reads
            // from the definition during that call is still unset.
            Strategy = strategy;
            strategy.SetDefinition(this);
            Release = releaseString;
            AutoGroup = new GTProjectGroup("Inventor", GTProjectGrouping.Inventor.GetDefaultSortPos(),
                true, new GTInventorProjectCreator(), GTGroupType.Project);

            Name = "Inventor";
            SoftwareType = string.Empty;
            Exe = ExeName;
        }

        /// <summary>
        /// The bound is inclusive: if the installed comparable version and the converted lowest
        /// value are equal, this returns true, and IsLowerThan also returns true for that same
        /// value.
        /// </summary>
        public override bool IsHigherThan(string lowest)
        {
            return Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
        }

        public override bool IsLowerThan(string highest)
        {
            return Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
        }

        /// <summary>
        /// The registry read belongs to the strategy; this instance contributes only its strategy
        /// to the search.
        /// </summary>
        public override IEnumerable<IGTAppDefinition> FindAll()
        {
            return Strategy.ReadRegistry();
        }

        /// <summary>
        /// Release and version comparisons share one value, because both overrides return the
        /// strategy's comparable version.
        /// </summary>
        public override long GetComparableRelease()
        {
            return Strategy.GetComparableVersion();
        }

        public override long GetComparableVersion()
        {
            return Strategy.GetComparableVersion();
        }

        public string GetExecFile()
        {
            return Strategy.GetExecFile();
        }

        public string GetRelease()
        {
            return Strategy.GetRelease();
        }

        public string GetVersion()
        {
            return Strategy.GetVersion();
        }

        public List<GTInventorLang> GetAllLang()
        {
            return Strategy.GetAllLangs();
        }

        public string GetExecutionDir()
        {
            return Strategy.GetExecutionDir();
        }

        public List<GTInventorLang> GetInstalledLang()
        {
            return Strategy.GetInstalledLangs();
        }

        public string GetReadOnlyExecFile()
        {
            return Strategy.GetReadOnlyExecFile();
        }

        public string GetRegistryVersion()
        {
            return Strategy.GetRegistryVersion();
        }

        /// <summary>
        /// Stores nothing here; later Get* results depend on what the strategy keeps from this
        /// path.
        /// </summary>
        public void InitByPath(string path)
        {
            Strategy.SetByPath(path);
        }
    }
}
