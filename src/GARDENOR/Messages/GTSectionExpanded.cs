/*
 * Message carrying the name of a section that was expanded.
 */
namespace GARDENOR.Messages
{
	public class GTSectionExpanded
	{
		public GTSectionExpanded(string name)
		{
			Name = name;
		}
		public string Name { get; }
	}
}
