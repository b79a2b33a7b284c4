/*
 * Base definition for the modeling application. The constructor binds it to a release-specific
 * GTModelingStrategy and the ModelingSyncRunning status. It also sets the display name, the
 * executable name and an auto group that creates modeling projects. InitByPath lets the strategy
 * configure itself from a path, and the string properties hold configuration values.
 */
using GARDENOR.Shared.DApp.Generic;
using Shared;
using Shared.AppStatus;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.CoCreate
{
    public abstract class GTAbstractModelingAppDefinition :
            GTGenericCoCreateAppDefinition<GTModelingStrategy>, IGTModelingDefinition
    {
        private const string ExeName = "SD.exe";
        public string ConfigLang { get; set; }
        public string Demomode { get; set; }
        public string Description { get; set; }
        public string InstallType { get; set; }
        public string LicServer { get; set; }
        public string PathName { get; set; }
        protected GTAbstractModelingAppDefinition(string release) : base(new GTModelingStrategy(release), GTAppStates.ModelingSyncRunning)
        {
            // The release is kept on the definition as well as being passed to the strategy.
            Release = release;
            // The auto group's label matches Name, and new projects in it are created by
            // GTModelingProjectCreator.
            AutoGroup = new GTProjectGroup(@"Creo Elements/Direct Modeling", GTAutoGroupPositions.Modeling, true, new GTModelingProjectCreator(), global::Shared.DB.DTO.GTGroupType.Project);
            Name = "Creo Elements/Direct Modeling";
            SoftwareType = "";
            Exe = ExeName;
        }

        public void InitByPath(string path)
        {
            Strategy.SetByPath(path);
        }
    }
}
