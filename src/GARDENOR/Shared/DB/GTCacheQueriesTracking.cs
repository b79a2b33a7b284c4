/*
 * Loads whole database tables into in-memory lists that serve as cache contents, one method per
 * table, all reading through the shared `_db.Entities` context. Each method either returns the
 * materialized entities as they are, converts them with `MapTo` into DTO lists, or projects them
 * through `AsInterface()`. Most methods catch any failure and return an empty list, so callers get
 * either the full table or nothing. The exception is `CreateSystemEnvCache`, which has no handler
 * and lets query errors reach the caller. No call order is needed: each method is independent and
 * keeps no state besides the database reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using Microsoft.EntityFrameworkCore;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.DTO;
using Shared.DB.Model;
using Database.Model.System;
using static GARDENOR.Shared.DB.GTAbstractDataBase;

namespace GARDENOR.Shared.DB
{
    /// <summary>
    /// Implements `IGTDataBaseCache` by running one full-table query per method. Nothing is
    /// filtered, sorted or stored here, so every call hits the database again.
    /// </summary>
    public class GTCacheQueriesTracking : IGTDataBaseCache
    {
        /// <summary>
        /// The database wrapper whose `Entities` context every query uses; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly GTAbstractDataBase _db;

        /// <summary>
        /// The constructor stores `db` without a null check. With a null `db`, the methods that
        /// have a `try` block catch the resulting exception and return an empty list, while
        /// `CreateSystemEnvCache` throws to its caller.
        /// </summary>
        public GTCacheQueriesTracking(GTAbstractDataBase db)
        {
            _db = db;
        }

        public List<GTTblCedProjectDTO> CreateTblCedProjectCache()
        {
            try
            {
                // `ToList()` loads the entire table before `MapTo` runs, so the conversion happens
                // in memory over all rows, never inside the database query.
                return MapTo<List<GTTblCedProject>, List<GTTblCedProjectDTO>>(_db.Entities.TblCedProject.ToList());
            }
            catch
            {
                // A bare catch swallows every exception, so an unreachable database and a
                // genuinely empty table both produce an empty list. Callers cannot tell the two
                // cases apart.
                return new List<GTTblCedProjectDTO>(0);
            }
        }

        public List<GTGitUserDTO> CreateGitUserCache()
        {
            try
            {
                return MapTo<List<GTGitUserEntity>, List<GTGitUserDTO>>(_db.Entities.TblGitUser.ToList());
            }
            catch
            {
                // Unlike its siblings, this passes no capacity, but the caller still receives an
                // empty list.
                return new List<GTGitUserDTO>();
            }
        }

        public List<IGTAcadProject> CreateTblAutoCadProjectCache()
        {
            try
            {
                // `AsNoTracking()` keeps the loaded rows out of the context's change tracker.
                // `ToList()` comes before `Select`, so `AsInterface()` runs on materialized
                // objects in memory rather than being translated into SQL.
                return _db.Entities.TblAutoCadProject.AsNoTracking()
                .ToList()
                .Select(x => x.AsInterface()).ToList();
            }
            catch (System.Exception ex)
            {
              // Writes the whole exception, including its stack trace, to the console before
              // falling back to an empty list.
              Console.WriteLine(ex);
              return new List<IGTAcadProject>(0);
            }
        }
        public List<IGTInvProject> CreateTblInventorProjectCache()
        {
            try
            {
                // Follows the same no-tracking, materialize-then-project pattern as the AutoCAD
                // project query above.
                return _db.Entities.TblInventorProject.AsNoTracking()
                .ToList()
                .Select(x => x.AsInterface()).ToList();
            }
            catch (System.Exception ex)
            {
              // Logs the full exception to the console, then returns an empty list in place of the
              // failed query's rows.
              Console.WriteLine(ex);
              return new List<IGTInvProject>(0);
            }
        }

        public List<IGTSwxProject> CreateTblSolidWorksProjectCache()
        {
            try
            {
                // Follows the same no-tracking pattern; on failure the exception is printed and an
                // empty list is returned.
                return _db.Entities.TblSolidWorksProject.AsNoTracking()
                .ToList()
                .Select(x => x.AsInterface()).ToList();
            }
            catch (System.Exception ex)
            {
              Console.WriteLine(ex);
              return new List<IGTSwxProject>(0);
            }
        }
        
        public List<GTTblAccessGroupDto> CreateAccessGroupsCache()
        {
            try
            {
                // Converts the access-group rows into DTOs after loading them all; any failure
                // while loading or mapping yields an empty list.
                return MapTo<List<GTTblAccessGroup>, List<GTTblAccessGroupDto>>(_db.Entities.TblAccessGroup.ToList());
            }
            catch
            {
                return new List<GTTblAccessGroupDto>(0);
            }
        }

        public List<GTAccessGroupUsageEntity> CreateAccessGroupUsagesCache()
        {
            try
            {
                // Returns the entity objects themselves with no mapping. There is no
                // `AsNoTracking()` call, so they are loaded under the context's default tracking
                // behaviour.
                return _db.Entities.TblAccessGroupUsage.ToList();
            }
            catch
            {
                return new List<GTAccessGroupUsageEntity>(0);
            }
        }

        public List<GTCustomProjectGroupAssocEntity> CreateCustomProjectGroupAssociationDtoCache()
        {
            try
            {
                // Returns the raw association entities as loaded from the table.
                return _db.Entities.TblCustomProjectGroupAssociation.ToList();
            }
            catch
            {
                return new List<GTCustomProjectGroupAssocEntity>(0);
            }
        }

        public List<GTProjectGroupingDto> CreateProjectGroupingCache()
        {
            try
            {
                // Because `MapTo` is given explicit type arguments,
                // `TblCustomProjectGroup.ToList()` must yield a `List<GTTblProjectGrouping>` for
                // this to compile. The set's name and its element type differ.
                return MapTo<List<GTTblProjectGrouping>, List<GTProjectGroupingDto>>(
                    _db.Entities.TblCustomProjectGroup.ToList());
            }
            catch
            {
                return new List<GTProjectGroupingDto>(0);
            }
        }

        public List<GTComputerEntity> CreateComputerCache()
        {
            try
            {
                // Returns the computer entities directly, without mapping.
                return _db.Entities.TblComputer.ToList();
            }
            catch
            {
                return new List<GTComputerEntity>(0);
            }
        }

        public List<GTCreoLicFilesDto> CreateCreoLicFilesCache()
        {
            try
            {
                // Loads every Creo licence-file row, then converts the list to DTOs.
                return MapTo<List<GTTblCreoLicFiles>, List<GTCreoLicFilesDto>>(
                    _db.Entities.TblCreoLicFiles.ToList());
            }
            catch
            {
                return new List<GTCreoLicFilesDto>(0);
            }
        }

       
        public List<GTCreoLicServerDto> CreateCreoLicServerCache()
        {
            try
            {
                // Loads every Creo licence-server row, then converts the list to DTOs.
                return MapTo<List<GTTblCreoLicServer>, List<GTCreoLicServerDto>>(
                    _db.Entities.TblCreoLicServer.ToList());
            }
            catch
            {
                return new List<GTCreoLicServerDto>(0);
            }
        }

       
        public  List<GTFreeStyleProjectDto> CreateFreeStyleProjectEntityCache()
        {
            try
            {
                // Loads every free-style project entity, then converts the list to DTOs.
                return MapTo<List<GTFreeStyleProjectEntity>, List<GTFreeStyleProjectDto>>(
                    _db.Entities.TblFreeStyleProject.ToList());
            }
            catch
            {
                return new List<GTFreeStyleProjectDto>(0);
            }
        }
        public List<GTAccessGroupMemberEntity> CreateGroupMembersCache()
        {
            try
            {
                // Returns the access-group membership entities unmapped.
                return _db.Entities.TblAccessGroupMembers.ToList();
            }
            catch
            {
                return new List<GTAccessGroupMemberEntity>(0);
            }
        }

        public List<GARDENORLicServer> CreateGardenorLicServerCache()
        {
            try
            {
                // Catching `System.Exception` without a variable catches the same failures as the
                // bare catches used elsewhere.
                return _db.Entities.TblGARDENORLicServer.ToList();
            }
            catch (System.Exception)
            {
                return new List<GARDENORLicServer>(0);
            }
        }

        public List<GTGardenorStatusEntity> CreateGardenorStatiCache()
        {
            try
            {
                // Returns the status entities unmapped.
                return _db.Entities.TblGardenorStatus.ToList();
            }
            catch
            {
                return new List<GTGardenorStatusEntity>(0);
            }
        }
        
        public List<GTLdapQueryEntity> CreateLdapQueryCache()
        {
            try
            {
                // Returns the LDAP query entities unmapped.
                return _db.Entities.TblLdapQuery.ToList();
            }
            catch
            {
                return new List<GTLdapQueryEntity>(0);
            }
        }
        
        public List<GTMultiUnitEntity> CreateMultiUnitUnitAggregationDtoCache()
        {
            try
            {
                // Returns the multi-unit aggregation entities unmapped.
                return _db.Entities.TblMultiUnitAggregation.ToList();
            }
            catch
            {
                return new List<GTMultiUnitEntity>(0);
            }
        }
        
        
        public List<GTTblPrjUnitAggregation> CreatePrjUnitAggregationDtoCache()
        {
            try
            {
                // Returns the project-unit aggregation entities unmapped.
                return _db.Entities.TblPrjUnitAggregation.ToList();
            }
            catch
            {
                return new List<GTTblPrjUnitAggregation>(0);
            }
        }
        
        
        public List<GTTblProjectEnvAddDto> CreateProjectenvaddCache()
        {
            try
            {
                // Maps the project environment additions into `GTTblProjectEnvAddDto`, the same
                // DTO type the four CAD-specific EnvAdd methods below produce.
                return MapTo<List<GTTblProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
                    _db.Entities.TblProjectenvadd.ToList());
            }
            catch
            {
                return new List<GTTblProjectEnvAddDto>(0);
            }
        }

        

        public List<GTRoleRightDto> CreateRoleRightDtoCache()
        {
            try
            {
                // Converts the role-right association rows into `GTRoleRightDto` items.
                return MapTo<List<GTRoleRightAssoc>, List<GTRoleRightDto>>(_db.Entities.TblRoleRightAssoc.ToList());
            }
            catch
            {
                return new List<GTRoleRightDto>(0);
            }
        }
        public List<GTCreoProjectDto> CreateProjectsCache()
        {
            try
            {
                // Maps rows of `TblProject` into `GTCreoProjectDto`. The DTO name and the set name
                // differ, but the code ties them together through `MapTo`'s type arguments.
                return MapTo<List<GTTblProject>, List<GTCreoProjectDto>>(_db.Entities.TblProject.ToList());
            }
            catch
            {
                return new List<GTCreoProjectDto>(0);
            }
        }
        public List<GTShadowUserEntity> CreateShadowUsersCache()
        {
            try
            {
                // Returns the shadow user entities unmapped.
                return _db.Entities.TblShadowUser.ToList();
            }
            catch
            {
                return new List<GTShadowUserEntity>(0);
            }
        }


        public List<GTShadowCustomUserEntity> CreateShadowCustomUserCache()
        {
            try
            {
                // Returns the shadow custom user entities unmapped.
                return _db.Entities.TblShadowCustomUser.ToList();
            }
            catch
            {
                return new List<GTShadowCustomUserEntity>(0);
            }
        }
        public List<GTShadowCustomGroupEntity> CreateShadowCustomGroupCache()
        {
            try
            {
                // Returns the shadow custom group entities unmapped.
                return _db.Entities.TblShadowCustomGroup.ToList();
            }
            catch
            {
                return new List<GTShadowCustomGroupEntity>(0);
            }
        }

        public List<GTCustomUserGroupAssocEntity> CreateCustomUserGroupAssocCache()
        {
            try
            {
                // Returns the custom user-group association entities unmapped.
                return _db.Entities.TblCustomUserGroupAssoc.ToList();
            }
            catch
            {
                return new List<GTCustomUserGroupAssocEntity>(0);
            }
        }
        public List<GTSyncServerDto> CreateSyncServerCache()
        {
            try
            {
                // Loads all sync-server rows, then maps them.
                return MapTo<List<GTSyncServer>, List<GTSyncServerDto>>
                    (_db.Entities.TblSyncserver.ToList());
            }
            catch
            {
                return new List<GTSyncServerDto>(0);
            }
        }

        public List<GTTblSystemEnvAddDto> CreateSystemEnvAddCache()
        {
            try
            {
                // Loads all system environment additions, then maps them to DTOs.
                return MapTo<List<GTTblSystemEnvAdd>, List<GTTblSystemEnvAddDto>>(
                    _db.Entities.TblSystemenvadd.ToList());
            }
            catch
            {
                return new List<GTTblSystemEnvAddDto>(0);
            }
        }
        public List<IGTStandardSystemEnvs> CreateSystemEnvCache()
        {
            // This method has no try/catch, so database or projection errors propagate to the
            // caller instead of becoming an empty list. Its `Select` also sits before `ToList()`,
            // so `AsInterface()` is part of the query expression, unlike the CAD variants below,
            // which project after materializing.
            return _db.Entities.TblSystemenv.Select(x=>x.AsInterface()).ToList();
        }

        public List<GTPsfFileAggregationEntity> CreateTblPsfFileGroupAggregationCache()
        {
            try
            {
                // Returns the PSF file aggregation entities unmapped.
                return _db.Entities.TblPsfFileAggregation.ToList();
            }
            catch
            {
                return new  List<GTPsfFileAggregationEntity>(0);
            }
        }

        public List<GTUnitDto> CreateUnitsCache()
        {
            try
            {
                // Loads all unit rows, then maps them to `GTUnitDto`.
                return MapTo<List<GTUnit>, List<GTUnitDto>>(_db.Entities.TblUnit.ToList());
            }
            catch
            {
                return new List<GTUnitDto>(0);
            }
        }
        public List<GTUserEntity> CreateUserCache()
        {
            try
            {
                // Returns the user entities unmapped.
                return _db.Entities.TblUser.ToList();
            }
            catch
            {
                return new List<GTUserEntity>(0);
            }
        }
        public List<GTUserRightGroupAssocEntity> CreateUserRightGroupsCache()
        {
            try
            {
                // Returns the user/right-group association entities unmapped.
                return _db.Entities.TblUserRightGroupAssociation.ToList();
            }
            catch
            {
                return new List<GTUserRightGroupAssocEntity>(0);
            }
        }

        public List<GTTblProjectEnvAddDto> CreateTblCedProjectEnvAddCache()
        {
            try
            {
                // Four different entity types (CED, SolidWorks, Inventor, AutoCAD EnvAdd) are each
                // mapped into the shared `GTTblProjectEnvAddDto` type. Callers therefore get the
                // same element type from each, and nothing in the DTO list records which table it
                // came from.
                return MapTo<List<GTTblCedProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
                    _db.Entities.TblCedProjectEnvAdd.ToList());
            }
            catch
            {
                return new List<GTTblProjectEnvAddDto>(0);
            }
        }

        public List<GTTblProjectEnvAddDto> CreateTblSolidWorksProjectEnvAddCache()
        {
            try
            {
                // Maps SolidWorks EnvAdd rows into the shared EnvAdd DTO.
                return MapTo<List<GTTblSolidWorksProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
                    _db.Entities.TblSolidWorksProjectEnvAdd.ToList());
            }
            catch
            {
                return new List<GTTblProjectEnvAddDto>(0);
            }
        }

        public List<GTTblProjectEnvAddDto> CreateTblInventorProjectEnvAddCache()
        {
            try
            {
                // Maps Inventor EnvAdd rows into the shared EnvAdd DTO.
                return MapTo<List<GTTblInventorProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
                    _db.Entities.TblInventorProjectEnvAdd.ToList());
            }
            catch
            {
                return new List<GTTblProjectEnvAddDto>(0);
            }
        }

        public List<GTTblProjectEnvAddDto> CreateTblAutoCadProjectEnvAddCache()
        {
            try
            {
                // Maps AutoCAD EnvAdd rows into the shared EnvAdd DTO.
                return MapTo<List<GTTblAutoCadProjectEnvAdd>, List<GTTblProjectEnvAddDto>>(
                    _db.Entities.TblAutoCadProjectEnvAdd.ToList());
            }
            catch
            {
                return new List<GTTblProjectEnvAddDto>(0);
            }
        }
        public List<IGTSwxSystemEnvs> CreateSwxSystemEnvCache()
        {
            try
            {
                // Materializes first, then calls `AsInterface()` in memory. Unlike the project
                // queries, there is no `AsNoTracking()` here.
                return _db.Entities.TblSwxSystemEnv.ToList().Select(x => x.AsInterface()).ToList();
            }
            catch 
            {
                return new List<IGTSwxSystemEnvs>(0);
            }
        }

        public List<IGTInvSystemEnvs> CreateInvSystemEnvCache()
        {
            try
            {
                // Same materialize-then-project pattern for the Inventor system environments.
                return _db.Entities.TblInvSystemEnv.ToList().Select(x => x.AsInterface()).ToList();
            }
            catch 
            {
                return new List<IGTInvSystemEnvs>(0);
            }
        }

        public List<IGTAcadSystemEnvs> CreateAcadSystemEnvCache()
        {
            try
            {
                // Same materialize-then-project pattern for the AutoCAD system environments.
                return _db.Entities.TblAcadSystemEnv.ToList().Select(x => x.AsInterface()).ToList();
            }
            catch
            {
                return new List<IGTAcadSystemEnvs>(0);
            }
        }

        public List<IGTCreoSystemEnvs> CreateCreoSystemEnvCache()
        {
            try
            {
                // Same materialize-then-project pattern for the Creo system environments.
                return _db.Entities.TblCreoSystemEnv.ToList().Select(x => x.AsInterface()).ToList();
            }
            catch (System.Exception ex)
            {
              // Prints only the exception message, not the stack trace or inner exceptions, before
              // returning an empty list.
              Console.WriteLine(ex.Message);
                return new List<IGTCreoSystemEnvs>(0);
            }
        }

        public List<IGTCedSystemEnvs> CreateCedSystemEnvCache()
        {
            try
            {
                // Same materialize-then-project pattern; failures are swallowed silently.
                return _db.Entities.TblCedSystemEnv.ToList().Select(x => x.AsInterface()).ToList();
            }
            catch
            {
                return new List<IGTCedSystemEnvs>(0);
            }
        }
        public List<GTTblInvContentCenterLibDto> CreateInvContentCenterLibCache()
        {
            try
            {
                // Loads all Inventor Content Center library rows, then maps them to DTOs.
                return MapTo<List<GTTblInvContentCenterLib>, List<GTTblInvContentCenterLibDto>>
                (_db.Entities.TblInvContentCenterLib.ToList());
            }
            catch
            {
                return new List<GTTblInvContentCenterLibDto>(0);
            }
        }
        public List<GTTblInvProteinLibDto> CreateInvProteinLibCache()
        {
            try
            {
                // Loads all Inventor protein library rows, then maps them to DTOs.
                return MapTo<List<GTTblInvProteinLib>, List<GTTblInvProteinLibDto>>
                (_db.Entities.TblInvProteinLib.ToList());
            }
            catch
            {
                return new List<GTTblInvProteinLibDto>(0);
            }
        }
        public List<GTTblInvProjectPathLibDto> CreateInvProjectPathLibCache()
        {
            try
            {
                // Loads all Inventor project path library rows, then maps them; on any failure the
                // result is an empty list.
                return MapTo<List<GTTblInvProjectPathLib>, List<GTTblInvProjectPathLibDto>>
                (_db.Entities.TblInvProjectPathLib.ToList());
            }
            catch
            {
                return new List<GTTblInvProjectPathLibDto>(0);
            }
        }
    }
}
