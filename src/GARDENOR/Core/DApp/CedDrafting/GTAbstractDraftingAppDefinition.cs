/*
 * Base definition for the Drafting application. It builds a GTDraftingStrategy for the given
 * release and fixes the name, project group and executable name. Path holds the install folder,
 * which the strategy returns as both the execution and install directory.
 */
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Util;

namespace GARDENOR.Core.DApp.CedDrafting
{
    public abstract class GTAbstractDraftingAppDefinition : GTGenericCoCreateAppDefinition<GTDraftingStrategy>, IGTDraftingDefinition
    {
        private const string ExeName = "me10.exe";

        public string Path { get; set; }


        /// <summary>
        /// The release string is also the strategy's RegVersion, the registry subkey searched for
        /// installs of this release.
        /// </summary>
        protected GTAbstractDraftingAppDefinition(string release) : base(new GTDraftingStrategy(release), global::Shared.AppStatus.GTAppStates.DraftingSyncRunning)
        {
            Release = release;
            AutoGroup = new GTProjectGroup("Creo Elements/Direct Drafting", GTAutoGroupPositions.Drafting, true, new Shared.DApp.Generic.GTGenericProjectCreator(), GTGroupType.Project);
            Name = "Creo Elements/Direct Drafting";
            SoftwareType = "";
            Exe = ExeName;
        }

        
    }
}
