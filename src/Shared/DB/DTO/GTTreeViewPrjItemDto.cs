/*
 * Plain data holder for one project tree-view entry, with settable ids, access group type, lock
 * flag, name and project type.
 */
using GARDENOR.Shared.DApp.Generic;

namespace Shared.DB.DTO
{
   public  class GTTreeViewPrjItemDto
    {
        public long AncestorId { get; set; }
        public long IntId { get; set; }
        public long ItemId { get; set; }
        public Enums.GTAccessGroupType ItemType { get; set; }
        public bool Locked { get; set; }
        public string Name { get; set; }
        public GTProjectType ProjectType { get; set; }
        public GTTreeViewPrjItemDto()
        {
        }
    }
}
