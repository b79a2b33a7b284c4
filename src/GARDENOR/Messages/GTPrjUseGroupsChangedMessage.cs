/*
 * Holds a long id and a GTProjectType, stored as PrjId and PrjType by the constructor.
 */
using GARDENOR.Shared.DApp.Generic;

namespace GARDENOR.Messages
{
    public class GTPrjUseGroupsChangedMessage
    {
        public long PrjId { get; set; }

        public GTProjectType PrjType { get; set; }

        public GTPrjUseGroupsChangedMessage(long id, GTProjectType type)
        {
            PrjId = id;
            PrjType = type;
        }
    }
}
