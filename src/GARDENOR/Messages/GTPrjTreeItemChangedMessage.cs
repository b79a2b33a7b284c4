/*
 * Holds one long id, passed to the constructor and stored as SelectedId.
 */
namespace GARDENOR.Messages
{
    public class GTPrjTreeItemChangedMessage
    {
        public long SelectedId { get; set; }

        public GTPrjTreeItemChangedMessage(long id)
        {
            SelectedId = id;
        }
    }
}
