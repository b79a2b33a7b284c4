/*
 * Immutable holder of one int count set by the constructor.
 */
namespace GARDENOR.Messages
{
    public class GTEnvsettingsCount
    {
        public int Count { get; }

        public GTEnvsettingsCount(int count)
        {
            Count = count;
        }
    }
}
