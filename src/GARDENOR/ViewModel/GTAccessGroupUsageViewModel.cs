/*
 * Loads all access groups plus the one assigned to an id and type, then writes the selection back
 * to SutDbContext.Db when AccessGroup changes. FetchData must run first, because it sets the id,
 * type and init flag that ChangeSetting relies on.
 */
using Shared.DB.Enums;
using Shared.ViewModel;
using PostSharp.Patterns.Model;
using System.Collections.ObjectModel;
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// PostSharp raises change notifications for the properties; ChangeSetting reacts to
    /// those notifications, so the save happens on each user change.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = false)]
    public class GTAccessGroupUsageViewModel : GTBindableBaseNoValidation
    {
        private long _id;
        /// <summary>
        /// False while FetchData loads data, so assignments made during loading are not saved back.
        /// </summary>
        private bool _isInit;
        private GTAccessGroupType _type;
        private GTTblAccessGroupDto? _accessGroup;
        private ObservableCollection<GTTblAccessGroupDto> _accessGroups = new();


        public GTTblAccessGroupDto AccessGroup
        {
            get => _accessGroup;
            set => _accessGroup = value;
        }

        public ObservableCollection<GTTblAccessGroupDto> AccessGroups
        {
            get => _accessGroups;
            set => _accessGroups = value;
        }

        protected override void ChangeSetting(string propertyName)
        {
            // Nothing is saved before FetchData has finished.
            if (_isInit && propertyName != "IsValid")
            {
                if (propertyName == nameof(AccessGroup))
                {
                    SutDbContext.Db.SaveAccessGroupForGroup(_id, AccessGroup, _type);
                }
            }
        }

        public void FetchData(long id, GTAccessGroupType type)
        {
            _isInit = false;
            AccessGroups.Clear();
            // Placeholder entry with IntId -1, kept first ahead of the database groups.
            AccessGroups.Add(new GTTblAccessGroupDto { IntId = -1 });
            foreach (var item in SutDbContext.Db.GetAllAuthorizationGroupViewModel())
            {
                AccessGroups.Add(item);
            }
            _id = id;
            _type = type;
            AccessGroup = SutDbContext.Db.GetAccessGroupForGroup(id, type);
            // Set last, so only later changes to AccessGroup trigger a save.
            _isInit = true;
        }
    }
}
