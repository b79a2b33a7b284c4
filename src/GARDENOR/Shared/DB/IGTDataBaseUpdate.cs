/*
 * Write side of the database layer: calls that link LDAP entries, computers and users to groups,
 * set a group right, and save or update entities such as access groups, LDAP queries, sync and
 * licence servers, units, project groupings and system environments. Nine of the twelve Save
 * methods return a value of the same type they take.
 */
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.Shared.DB
{
    public interface IGTDataBaseUpdate
    {
        void AddLdapToGroup(long id, long groupId);
        void AddNamedComputerToGroup(long id, long groupId);
        void AddNamedUserToAdmin(long userId);
        void AddNamedUserToGroup(long id, long groupId);
        void MakeAdvancedExtensions();
        void ModifyGroupRightRight(long groupId, int rightId, bool value);
        /// <summary>
        /// Inside namespace GARDENOR.Shared.DB a bare Shared would resolve to GARDENOR.Shared, so
        /// types from the top-level Shared namespace are written with global:: here and below.
        /// </summary>
        global::Shared.DB.Model.GTAccessGroupUsageEntity SaveAccessGroupForGroup(long userId, GARDENOR.Shared.DB.DTO.GTTblAccessGroupDto accessGroup, global::Shared.DB.Enums.GTAccessGroupType type);
        GARDENOR.Shared.DB.DTO.GTSimpleGroupEntryDto SaveComputer(GARDENOR.Shared.DB.DTO.GTSimpleGroupEntryDto element);
        global::Shared.DB.Model.GTShadowCustomGroupEntity SaveCustomAuthGroup(global::Shared.DB.Model.GTShadowCustomGroupEntity group, long roleId);
        GARDENOR.Shared.DB.DTO.GTTblSystemEnvAddDto SaveEnvSetting(GARDENOR.Shared.DB.DTO.GTTblSystemEnvAddDto itemToSave);
        global::Shared.DB.Model.GARDENORLicServer SaveGardenorLicServer(global::Shared.DB.Model.GARDENORLicServer tblLicServer);
        global::Shared.DB.Model.GTLdapQueryEntity SaveLdapQuery(global::Shared.DB.Model.GTLdapQueryEntity query, long groupId, bool isLocked);
        /// <summary>
        /// Takes the project id, its project type, the target group id and an int position, and
        /// returns nothing.
        /// </summary>
        void SavePosToProjectGrouping(long pId, GARDENOR.Shared.DApp.Generic.GTProjectType groupType, long groupId, int pos);
        global::Shared.DB.Model.GTProjectGroupingDto SaveProjectGrouping(global::Shared.DB.Model.GTProjectGroupingDto g);
        global::Shared.DB.DTO.GTSyncServerDto SaveSyncServer(global::Shared.DB.DTO.GTSyncServerDto tblSyncServer);
        void SaveUnitGroup(global::Shared.DB.DTO.GTUnitDto unit);
        GARDENOR.Shared.DB.DTO.GTSimpleGroupEntryDto SaveUser(GARDENOR.Shared.DB.DTO.GTSimpleGroupEntryDto element);
        void UpdateAccessGroup(GARDENOR.Shared.DB.DTO.GTTblAccessGroupDto currentGroup);
        void UpdateShadowCustomUser(GARDENOR.Shared.DB.DTO.GTSimpleGroupEntryDto ctx);
        void UpdateShadowUser(GARDENOR.Shared.DB.DTO.GTSimpleGroupEntryDto ctx);
        void UpdateUnitToAlwaysLast(long unitId);
        /// <summary>
        /// Works with the IGTStandardSystemEnvs interface rather than a concrete entity or DTO.
        /// </summary>
        Database.Model.Templates.System.IGTStandardSystemEnvs SaveSystemEnv(Database.Model.Templates.System.IGTStandardSystemEnvs tblSystemEnv);
    }
}
