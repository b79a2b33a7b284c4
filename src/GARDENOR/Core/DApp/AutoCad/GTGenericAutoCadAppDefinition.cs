/*
 * Describes one installed AutoCAD variant selected by its app id and hands every path, release and
 * version question to a strategy object. The constructor links the strategy back to this
 * definition. It also derives the display name, software type, executable name and project group
 * with its sort position from the app id.
 */
using System;
using System.Collections.Generic;

using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DB.DTO;

using App_AutoCad.DApp.AutoCad.Enums;

using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums;
using Shared.Messages;
using Shared.Util;

namespace GARDENOR.Core.DApp.AutoCad
{
    public abstract class GTGenericAutoCadAppDefinition : GTAbstractDefinition, IGTAutoCadDefinition
    {
        public GTAutoCadAppId AppId { get; }
        public string Exe { get; }

        public string InstallPath { get; set;}

        public IGTAutoCadStrategy Strategy { get; }

        protected GTGenericAutoCadAppDefinition(IGTAutoCadStrategy strategy, GTAutoCadAppId appId)
            : base(GTAppStates.AutoCadSyncRunning)
        {
            this.Strategy = strategy;
            // The strategy receives this reference before AppId, Name and Exe are assigned below.
            strategy.SetDefinition(this);
            AppId = appId;
            AutoGroup = new GTProjectGroup(appId.GetStringAttribute(), DefineAutoGroupPos(appId), true, new GTAutoCadProjectCreator(), GTGroupType.Project);
            Name = appId.GetStringAttribute();
            SoftwareType = appId.GetStringAttribute();
            Exe = appId.GetExecAttribute();
        }

        /// <summary>
        /// Installations are found through the strategy's registry read, not by this instance.
        /// </summary>
        public override IEnumerable<IGTAppDefinition> FindAll()
        {
            return Strategy.ReadRegistry();

        }

        /// <summary>
        /// Release and version both return the strategy's comparable version, so the two never
        /// differ.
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

        public string GetExecutionDir()
        {
            return Strategy.GetExecutionDir();
        }

        public string GetInstallDir()
        {
            return GetExecutionDir();
        }

        public string GetRelease()
        {
            return Strategy.GetRelease();
        }

        /// <summary>
        /// Both bounds are inclusive: when the comparable versions are equal, both IsHigherThan and
        /// IsLowerThan return true.
        /// </summary>
        public override bool IsHigherThan(string lowest)
        {
            return Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
        }

        public override bool IsLowerThan(string highest)
        {
            return Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
        }

        public string GetAutoCadStartString()
        {
            return Strategy.GetAutoCadStartString();
        }

        public void InitByPath(string path)
        {
            Strategy.SetByPath(path);
        }

        /// <summary>
        /// Maps each of the four app ids to its grouping's default sort position; any other id
        /// throws, which makes the constructor fail for that id.
        /// </summary>
        private static int DefineAutoGroupPos(GTAutoCadAppId appId)
        {
            switch (appId)
            {
                case (GTAutoCadAppId.AutoCad):
                    return GTProjectGrouping.AutoCad.GetDefaultSortPos();
                case (GTAutoCadAppId.Architecture):
                    return GTProjectGrouping.AutoCadArchitecture.GetDefaultSortPos();
	            case (GTAutoCadAppId.Mechanical):
		            return GTProjectGrouping.AutoCadMechanical.GetDefaultSortPos();
	            case (GTAutoCadAppId.AutoCadLt):
		            return GTProjectGrouping.AutoCadLt.GetDefaultSortPos();
                default:
                    throw new ArgumentOutOfRangeException(nameof(appId), appId, null);
            }
        }
    }
}
