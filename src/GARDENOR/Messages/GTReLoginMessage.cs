/*
 * Internal class with no fields; an instance carries nothing beyond its type.
 */
namespace GARDENOR.Messages
{
    internal class GTReLoginMessage
    {
        public GTReLoginMessage()
        {
        }
    }
}
