/*
 * Gives the database reader a query cache chosen at construction: GTDataBaseRead inherits from
 * GTDataBaseCacheQuery, whose constructor builds a cache bound to the new instance and stores it
 * in a static property shared by every subclass.
 */
using System;
using System.Linq;
using System.Security.Principal;

using PostSharp.Patterns.Model;

using Database;
using Database.Model;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ValidationContext;

using Microsoft.EntityFrameworkCore;

using Shared;
using Shared.DB.Enums;
using Shared.DB.Model;

namespace GARDENOR.Shared.DB
{
    #region Reader and Fetcher Implementation
    public abstract partial class GTDataBaseRead : GTDataBaseCacheQuery
    {
    }
    #endregion

    public abstract class GTDataBaseCacheQuery : GTAbstractDataBase
    {
        /// <summary>
        /// Static with a private setter, so each constructed instance replaces the cache and the
        /// most recent one decides what all instances use.
        /// </summary>
        protected static IGTDataBaseCache CacheManager { get; private set; }

        protected GTDataBaseCacheQuery(GTUserDatabaseContext dbContext) : base(dbContext)
        {
            // Only the presence of the admin switch key is checked below; its value is ignored.
            var cmdline = AppContext.CmdArgs;
            // Admin status or the "gardenor:admin" switch selects a change-tracking cache; all other
            // users get a non-tracking one.
            if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin) || cmdline.ContainsKey("gardenor:admin")) 
                CacheManager = new GTCacheQueriesTracking(this);
            else
                CacheManager = new GTCacheQueriesNonTracking(this);

        }
    }
}
