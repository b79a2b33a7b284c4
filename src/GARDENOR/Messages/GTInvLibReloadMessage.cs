/*
 * Holds a GTInvLibType and a nullable long UsageId; the constructor sets both, and UsageId may be
 * null.
 */
using App_Inventor.DApp.Inventor.Enums;

namespace GARDENOR.Messages
{
    public class GTInvLibReloadMessage
    {
        public GTInvLibType LibType { get; set; }

        public long? UsageId { get; set; }

        public GTInvLibReloadMessage(GTInvLibType libType, long? usageId)
        {
            LibType = libType;
            UsageId = usageId;
        }
    }
}
