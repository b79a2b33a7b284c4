/*
 * Immutable message giving the id of the section to show and its access group type.
 */
using Shared.DB.Enums;

namespace GARDENOR.Messages
{
	public class GTSectionToShow
	{
		public GTSectionToShow(long sectionToShowWithId, GTAccessGroupType groupType)
		{
			SectionToShowWithId = sectionToShowWithId;
			AccessGroupType = groupType;
		}
		public long SectionToShowWithId { get; }

		public GTAccessGroupType AccessGroupType { get; }
	}
}
