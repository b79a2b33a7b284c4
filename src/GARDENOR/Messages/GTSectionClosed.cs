/*
 * Immutable holder of one string name set by the constructor.
 */
namespace GARDENOR.Messages
{
    public class GTSectionClosed
    {
        public string Name { get; }

        public GTSectionClosed(string name)
        {
            Name = name;
        }
    }
}
