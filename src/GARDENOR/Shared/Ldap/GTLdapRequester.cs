/*
 * Queries the Windows domain through the account-management API. GetGroupsForCurrentUser and
 * GetGroupsForUser merge the current principal's authorization groups and direct groups into one
 * list without duplicates and pass it to the user database's RefreshLdapResult; after a failure
 * they pass whatever was gathered so far. GetMemberOfGroup and ListGroup return a group's user
 * members that have non-empty names, or an empty list when the group is not found or a lookup
 * throws. Every error is logged only at Debug level.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using GARDENOR.Context;
using NLog;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared.Ldap;

public static class GTLdapRequester
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    public static void GetGroupsForCurrentUser()
    {
        Logger.Info("Request LDAP");
        try
        {
            string userName = GTAppUtil.GetUserName();
            GetGroupsForUser(userName);
        }
        catch (Exception ex)
        {
            // Failures are logged only at Debug level, and the finished message is still written,
            // so a caller cannot tell from the log whether the query succeeded.
            Logger.Debug(ex);
        }

        Logger.Info("LDAP finished");
    }

    public static void GetGroupsForUser(string name)
    {
        var groupsNames = new List<Principal>();
        try
        {
            using var ctx = new PrincipalContext(ContextType.Domain);
            using var user2 = UserPrincipal.Current; //Current - same as FindByIdentity(name);

            try
            {
            // The inner try lets a failure while listing authorization groups still continue to
            // the direct groups below.
            foreach (Principal auth in user2.GetAuthorizationGroups())
            {
                try
                {
                    groupsNames.Add(auth);
                }
                catch (NoMatchingPrincipalException)
                {
                    //group empty or object not found
                }
            }
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }

            foreach (Principal t in user2.GetGroups())
            {
                try
                {
                    // Contains relies on Principal equality to skip groups already collected from
                    // the authorization groups.
                    if (!groupsNames.Contains(t))
                    {
                        groupsNames.Add(t);
                    }
                }
                catch (NoMatchingPrincipalException)
                {
                    //group empty or object not found
                }
            }

            GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.RefreshLdapResult(groupsNames);
        }
        catch (Exception ex)
        {
            // Even on failure the partial list, possibly empty, is written, so the user database
            // always reflects the latest attempt.
            GTContextProvider.LazyLoadContext.UserDatabaseContext.Value.Db.RefreshLdapResult(groupsNames);
            Logger.Debug(ex);
        }
    }

    public static IEnumerable<UserPrincipal> GetMemberOfGroup(string query)
    {
        try
        {
            // The group name is the value of the first component. For the query
            // "OU=Sales,DC=ex,DC=com", gs is "Sales" and the expected name is
            // "CN=Sales,OU=Sales,DC=ex,DC=com". A first component without "=" throws here, and the
            // method returns the empty list.
            string gs = query.Split(',')[0].Split('=')[1].Trim();

            using var ctx = new PrincipalContext(ContextType.Domain);
            // The group principal serves as a query-by-example filter on its account name, so
            // several groups may match.
            using var group = new GroupPrincipal(ctx, gs);
            using PrincipalSearcher srch = new PrincipalSearcher(group);

            foreach (var p in srch.FindAll())
            {
                // Among the matches, only the group whose distinguished name equals the expected
                // one is accepted; case is ignored in the comparison.
                if (p is GroupPrincipal grpPrincipal && string.Equals(grpPrincipal.DistinguishedName, @"CN=" + gs + "," + query, StringComparison.OrdinalIgnoreCase))
                {
                    // ToList reads all members before the using declarations dispose the context
                    // and the searcher.
                    return grpPrincipal.GetMembers().OfType<UserPrincipal>().Where(principal => !principal.Name.IsEmpty()).ToList();
                }
            }
            Logger.Info("Invalid Group Name: {0}", gs);
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }

        return new List<UserPrincipal>(0);
    }

    public static IEnumerable<UserPrincipal> ListGroup(string groupName)
    {
        try
        {
            using var ctx = new PrincipalContext(ContextType.Domain);
            using var group = new GroupPrincipal(ctx, groupName);
            using PrincipalSearcher srch = new PrincipalSearcher(group);

            // Unlike GetMemberOfGroup, the first match is taken without checking its distinguished
            // name.
            if (srch.FindOne() is GroupPrincipal grpPrincipal)
            {
                return grpPrincipal.GetMembers().OfType<UserPrincipal>().Where(principal => !principal.Name.IsEmpty()).ToList();
            }

            Logger.Info("Invalid Group Name: {0}", groupName);
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }

        return new List<UserPrincipal>(0);
    }
}
