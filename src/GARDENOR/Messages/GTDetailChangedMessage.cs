/*
 * Has no fields; an instance carries nothing beyond its type.
 */
namespace GARDENOR.Messages
{
    public class GTDetailChangedMessage
    {
        public GTDetailChangedMessage()
        {
        }
    }
}
