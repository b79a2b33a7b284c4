/*
 * Holds a custom variant of a base project: its own id and the base id, the project type, a name
 * and a list of key/value customizations. The ids and type are fixed at construction, while the
 * name and list can be replaced.
 */
using System.Collections.Generic;

namespace GARDENOR.Shared.DApp.Generic
{
    public class GTCustomProject
    {
        public long BaseProjectId { get; }

        public List<KeyValuePair<string, string>> Customizations { get; set; }

        public string CustomName { get; set; }

        public long CustomProjectId { get; }

        public GTProjectType ProjectType { get; }

        public GTCustomProject(long baseId, long customId, GTProjectType prjType, string name, KeyValuePair<string, string> customization)
        {
            BaseProjectId = baseId;
            CustomProjectId = customId;
            ProjectType = prjType;
            CustomName = name;
            // Starts with exactly the one customization passed in, with capacity 1.
            Customizations = new List<KeyValuePair<string, string>>(1) { customization };
        }
    }
}
