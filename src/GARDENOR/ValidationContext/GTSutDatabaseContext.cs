/*
 * Wraps the SUT database, built on top of the user database, and prepares it for the current app
 * mode. Init reads AppStatus from GTAppContext, so that context's Init must have run first.
 */
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Ldap;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using System;
using System.Threading.Tasks;
using GARDENOR.Context;
using NLog;

namespace GARDENOR.ValidationContext;

public class GTSutDatabaseContext
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    public GTSutDatabaseContext(GTUserDatabaseContext userDb)
    {
        Db = new GTDataBase(userDb);
    }

    public IGTDataBase Db { get; }

    public void Init()
    {
        // In admin mode the local copy is refreshed from the main database and the system
        // environments are reset. If the main lock cannot be taken, the app continues as read-only
        // admin.
        if (GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.Admin))
        {
            Db.CopyDbFromMain();
            GTContextProvider.LazyLoadContext.SystemEnvContext.Value.Reset();

            if (!Db.TryLockOnMain())
            {
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.AdminReadOnly));
            }
        }

        if (!GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.SyncDisabled) && Db.HasLdapQueries())
            Task.Run(() =>
            {
                try
                {
                    GTLdapRequester.GetGroupsForCurrentUser();
                }
                catch (Exception ex)
                {
                    Logger.Warn("Problem with LDAP occurred. LDAP cannot be used.");
                    Logger.Debug(ex);
                }
            });
    }
}
