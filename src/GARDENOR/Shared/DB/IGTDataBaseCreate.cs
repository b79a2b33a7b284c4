/*
 * Adds units, projects, groups, shadow users and system environments, and imports computer and
 * user lists. It also removes items from, and saves, the unit and project trees when given
 * view-model objects.
 */
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Import;
using Shared.DApp;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB;

public interface IGTDataBaseCreate
{
    void AddAlwaysLastUnit(GTConfigGroup g);
    IEnumerable<GTTreeViewUnitItemDto> AddAlwaysLastUnitsAsChild(long id);
    void AddAlwaysLastUnitsAsChildForUnit(long unitId);
    void AddPrjToRoot(GTSimpleProjectDto p);
    void AddProjectToGrouping(long id, GTProjectType projectType, GTProjectGroupingDto group);
    void AddUnitToRoot(GTConfigGroup g);
    void CopyProjectGroupSettings(long templateId, long newProjectId, GTProjectType prjType);

    /// <summary>
    /// The default is null, so CreateAccessGroup() and CreateAccessGroup(null) are the same call.
    /// </summary>
    GTTblAccessGroupDto CreateAccessGroup(string name = null);

    /// <summary>
    /// Takes and returns the same type; use the returned instance rather than assuming the argument
    /// was updated in place.
    /// </summary>
    GTCustomUserGroupAssocEntity CreateCustomUserGroupAssoc(GTCustomUserGroupAssocEntity assoc);
    GTProjectGroupingDto CreateProjectGrouping();
    GTShadowCustomGroupEntity CreateShadowCustomGroup(GTShadowCustomGroupEntity group);
    GTShadowCustomUserEntity CreateShadowCustomUser(GTShadowCustomUserEntity user);
    GTShadowUserEntity CreateShadowUser(GTShadowUserEntity shadowUser);
    void CreateSystemEnv();
    GTUnitDto CreateUnit(string name, string comment, string unitType, string configFolder);
    /// <summary>
    /// A deferred LINQ query passed here runs again each time it is enumerated, so pass a
    /// materialised list if the source is costly or may change.
    /// </summary>
    void ImportCmps(IEnumerable<GTImportCmp> cmpList);
    void ImportUsers(IEnumerable<GTImportUsr> usrList);
    void RemoveFromMultiUnitTree(GTTreeViewUnitItem itemToRemove);
    void RemoveFromPrjUnitTree(GTTreeViewUnitItem itemToRemove);
    void SaveMultiUnitTree(GTUnitTreeViewModel model);
    void SavePrjUnitTree(GTPrjTreeViewModel model);
}
