/*
 * Holds an IGTGenericProject together with a name and a long id, all set by the constructor.
 */
using Shared.DApp.Generic;

namespace GARDENOR.Messages
{
    public class GTSavedCustomPrjMessage
    {
        public long CustomPrjId { get; set; }

        public string CustomPrjName { get; set; }

        public IGTGenericProject Project { get; set; }

        /// <summary>
        /// Parameters are ordered project, name, id, the reverse of the property order.
        /// </summary>
        public GTSavedCustomPrjMessage(IGTGenericProject prj, string name, long id)
        {
            Project = prj;
            CustomPrjName = name;
            CustomPrjId = id;
        }
    }
}
