/*
 * Implements IGTAuthProvider for LDAP auth groups, where each group is an LDAP query string saved
 * in the SUT database against a role. Listing a group's members asks the directory through
 * GTLdapRequester. Each returned UserPrincipal is then paired with a shadow user record in the SUT
 * database, and that record is created the first time a user is seen. Rights checks pass each
 * stored query for a project or unit to IsValidLdapGroup on the user database context. Save and
 * list map between GTSimpleAuthGroupDto and GTLdapQueryEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using Shared.DB.Enums;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums.SUT;
using GARDENOR.Shared.Ldap;
using GARDENOR.ValidationContext;
using PostSharp.Aspects.Advices;
using PostSharp.Patterns.Threading;

namespace GARDENOR.Auth
{
    public class GTLdapAuthProvider : IGTAuthProvider
    {
        private readonly Lazy<GTSutDatabaseContext> _sutDbContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContext;

        public GTLdapAuthProvider(): base()
        {
            _sutDbContext = GTContextProvider.LazyLoadContext.SutDbContext;
            _userDbContext = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        }

        public string ProviderName => "Windows User";
        protected GTSutDatabaseContext SutDbContext => _sutDbContext.Value;
        protected GTUserDatabaseContext UserDbContext => _userDbContext.Value;

        public GTAccessType GetAccessType()
        {
            return GTAccessType.Ldap;
        }

        public IEnumerable<GTSimpleGroupEntryDto> GetAllUsersForAuthGroup(string groupName, long groupId)
        {
            // Names containing "DC=" in any case are treated as distinguished-name queries.
            // "cn=Staff,dc=corp" upper-cases to contain "DC=" and goes to SearchByQueryString,
            // while a plain "Staff" goes to SearchByGroupName. A null groupName throws here.
            if (!groupName.ToUpper().Contains("DC="))
            {
                return SearchByGroupName(groupName);
            }

            return SearchByQueryString(groupName);
        }

        public List<long> GetAuthGroupIdsForCurrentUser()
        {
            return SutDbContext.Db.GetLdapQueryIdsForCurrentUser();
        }

        public IEnumerable<GTSimpleAuthGroupDto> GetAuthGroups(long roleId)
        {
            // The query text is shown as GroupName, and StringId is left unset for LDAP groups.
            return SutDbContext.Db.GetLdapQueries(roleId).Select(query => new GTSimpleAuthGroupDto()
            {
                Comment = query.Comment,
                GroupName = query.Query,
                IntId = query.IntId,
                Locked = query.Locked == GTYesNo.Yes
            });
        }

        public IEnumerable<GTRoleRightDto> GetUserRightsForAuthGroup(GTUserContext userContext)
        {
            return SutDbContext.Db.GetUserRightsForLdap();
        }

        public void RemoveAuthGroupAssoc(long groupId, long roleId)
        {
        }

        /// <summary>
        /// Deletes the stored query by id as well as its role association, whereas
        /// RemoveAuthGroupAssoc does nothing in this provider.
        /// </summary>
        public void RemoveAuthGroupFromRole(long groupId, long roleId)
        {
            SutDbContext.Db.DeleteQueryStringById(groupId);

            SutDbContext.Db.DeleteAuthGroupAssoc(groupId, roleId, GTAccessType.Ldap);
        }

        public GTSimpleAuthGroupDto SaveAuthGroup(GTSimpleAuthGroupDto dto, long roleId)
        {
            GTLdapQueryEntity entity =
                new GTLdapQueryEntity{IntId = dto.IntId, Comment = dto.Comment, Query = dto.GroupName, Locked = dto.Locked ? GTYesNo.Yes : GTYesNo.No};
            // The returned DTO is built from the entity SaveLdapQuery hands back, so values such
            // as IntId come from what was stored, not from the input.
            GTLdapQueryEntity ldapQuery =
                SutDbContext.Db.SaveLdapQuery(entity, roleId, dto.Locked);

            return new GTSimpleAuthGroupDto
            {
                IntId = ldapQuery.IntId,
                GroupName = ldapQuery.Query,
                Comment = ldapQuery.Comment,
                Locked = ldapQuery.Locked == GTYesNo.Yes
            };
        }


        public bool AuthGroupHasProjectRights(long prjId, GTProjectType prjType)
        {
            // Any stops at the first query that IsValidLdapGroup accepts, and no stored queries
            // gives false.
            return SutDbContext.Db.GetLdapQueriesForProject(prjId, prjType)
                .Any(GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.IsValidLdapGroup);
        }

        public bool AuthGroupHasUnitRights(long unitId)
        {
            return SutDbContext.Db.GetLdapForUnit(unitId)
                .Any(GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.IsValidLdapGroup);
        }

        private GTSimpleGroupEntryDto CombineWithShadowUser(UserPrincipal p)
        {
            // Shadow users are keyed by the principal's SID. An IntId of 0 or less is taken as no
            // stored record, which triggers creation below.
            GTShadowUserEntity shadowUser = SutDbContext.Db.GetShadowUser(p.Sid.Value);
            if (shadowUser.IntId <= 0)
            {
                // Creation happens only when the principal is backed by a DirectoryEntry;
                // otherwise the unsaved entity is passed on as is.
                if (p.GetUnderlyingObject() is DirectoryEntry u)
                {
                    PropertyValueCollection initials = u.Properties["initials"];
                    string initialsString = "";
                    // The initials attribute may have no values, so the empty string is kept
                    // unless at least one exists, and only the first value is used.
                    if(initials.Count > 0)
                        initialsString = u.Properties["initials"][0]?.ToString() ?? "";
                    
                    shadowUser.ObjectSid = p.Sid.Value;
                    shadowUser.TxtComment = p.Description;
                    shadowUser.TxtSutAlias = p.DisplayName;
                    shadowUser.TxtSutAliasShort = initialsString;
                    shadowUser.TxtSutAliasLong = p.DisplayName;
                    // Enabled is a nullable bool, so only an explicit false marks the user locked;
                    // a null state stores No.
                    shadowUser.BlnLocked = p.Enabled == false ? GTYesNo.Yes : GTYesNo.No;
                    // The entity returned by CreateShadowUser replaces the local one and supplies
                    // the values for the group entry.
                    shadowUser = SutDbContext.Db.CreateShadowUser(shadowUser);
                }
            }

            return ToSimpleGroupEntry(p, shadowUser);
        }

        private List<GTSimpleGroupEntryDto> SearchByGroupName(string query)
        {
            // ToList forces the lazy Select, so shadow users for every member are looked up, and
            // created if needed, during this call.
            return GTLdapRequester.ListGroup(query)
                .Select(CombineWithShadowUser)
                .ToList();
        }

        private List<GTSimpleGroupEntryDto> SearchByQueryString(string query)
        {
            return GTLdapRequester.GetMemberOfGroup(query)
                .Select(CombineWithShadowUser)
                .ToList();
        }

        [Dispatched]
        private GTSimpleGroupEntryDto ToSimpleGroupEntry(UserPrincipal p, GTShadowUserEntity shadowUser)
        {
            // Account name and email come from the directory; aliases, comment, lock flag and
            // IntId come from the shadow record.
            return new GTSimpleGroupEntryDto(p.SamAccountName, shadowUser.TxtSutAlias, shadowUser.TxtSutAliasShort,
                shadowUser.TxtSutAliasLong, shadowUser.TxtComment, p.EmailAddress,
                shadowUser.BlnLocked == GTYesNo.Yes, false, GTGroupType.User, shadowUser.IntId, -1L, "");
        }
    }
}
