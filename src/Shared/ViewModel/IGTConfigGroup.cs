/*
 * Configuration group shown in view models, with a read-only id, SysEnv id and type values, and an
 * editable name, description, lock, icon and grouping type.
 */
using Shared.DB.Enums;

namespace Shared.ViewModel {
    public interface IGTConfigGroup {
        GTAccessGroupType AccessGroupType { get; }
        GTConfigType ConfigType { get; }
        string Description { get; set; }
        string GroupingType { get; set; }
        object Icon { get; set; }
        long Id { get; }
        bool Locked { get; set; }
        string Name { get; set; }
        long SystemEnvId { get; }
        void SetGroupingType(string groupType, string folderName);
    }
}
