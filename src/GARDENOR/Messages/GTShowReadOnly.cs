/*
 * Empty marker message that requests a read-only view.
 */
namespace GARDENOR.Messages
{
    public class GTShowReadOnly
    {
    }
}
