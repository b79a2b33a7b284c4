/*
 * Holds two longs, OldGroupId and RoleId, both set by the constructor and writable afterward.
 */
namespace GARDENOR.Messages
{
    public class GTCustomAuthGroupChangedMessage
    {
        public long OldGroupId { get; set; }

        public long RoleId { get; set; }

        public GTCustomAuthGroupChangedMessage(long oldGroupId, long roleId)
        {
            OldGroupId = oldGroupId;
            RoleId = roleId;
        }
    }
}
