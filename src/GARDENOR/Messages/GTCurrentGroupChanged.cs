/*
 * Immutable holder of one long group id set by the constructor.
 */
namespace GARDENOR.Messages
{
    public class GTCurrentGroupChanged
    {
        public long GroupId { get; }

        public GTCurrentGroupChanged(long groupId)
        {
            GroupId = groupId;
        }
    }
}
