/*
 * Picks the sync servers to use, ranked by how quickly each one answers a network directory check.
 * Under a process-wide single-entry semaphore, GetCurrentSyncServerList loads the configured
 * servers and restricts them to server 1 when satellites are disabled. It then marks main servers
 * and probes each one through FindBestServer. The first ranked server, or the only one, is stored
 * as the last-used server in the user database for later fallback. GetSyncServer reads a single
 * server directly and does not take the semaphore.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Database.Model.Templates.System;
using GARDENOR.Context;
using NLog;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Shared.DB
{
    /// <summary>
    /// Utility class for sync server
    /// </summary>
    public static class GTSyncServerUtil
    {
        /// <summary>
        /// With a count of 1, only one caller at a time can list, probe and save the servers; the
        /// others block in Wait.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1);
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        /// <summary>
        /// returns the current server with the lowest ping, pings availabe servers
        /// </summary>
        public static List<GTSyncServerDto> GetCurrentSyncServerList(string langFile)
        {
            Semaphore.Wait();
            try
            {
                var sutDbContext = GTContextProvider.LazyLoadContext.SutDbContext.Value;
                var validationContext = GTContextProvider.LazyLoadContext.ValidationContext.Value;
                var servers = sutDbContext.Db.GetSyncServers();
                var satDisabled = validationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>()
                    .DisableSatServer;

                // A flag value of 1 keeps only the server whose IntId is 1.
                if (satDisabled == 1)
                {
                    Logger.Info("Satellite servers are disabled. Using only Main server");
                    servers = servers.Where(x => x.IntId == 1).ToList();
                }

                foreach (var entry in servers)
                {
                    // A non-empty RestBase marks a server as main, but this loop never resets
                    // IsMain to false.
                    if (!entry.RestBase.IsEmpty())
                        entry.IsMain = true;
                    var type = entry.IsMain ? "Main" : "Satellite";
                    Logger.Debug("Configured Server " + entry.DisplayName + ", Type " + type);
                }

                switch (servers.Count)
                {
                    // With no servers, a placeholder flagged as main is saved and an empty list is
                    // returned. A single server is forced to main and returned without probing.
                    case 0:
                        SaveToLastUsed(new GTSyncServerDto {IsMain = true});
                        return servers;
                    case 1:
                        servers[0].IsMain = true;
                        SaveToLastUsed(servers[0]);
                        return servers;
                }

                var bestServers = FindBestServer(servers, langFile);

                // Always save sorted list to be used in fallback operations (until the next program start).
                if (bestServers is {Count: > 0})
                {
                    SaveToLastUsed(bestServers[0]);
                }

                Logger.Debug("Server Ranking:");
                var index = 1;
                foreach (var srv in bestServers)
                {
                    Logger.Info($"{index}. {srv.DisplayName}, Ping {srv.Ping}");
                    index++;
                }

                // If no server passed the probe, nothing new is saved and the unranked configured
                // list is returned instead.
                return bestServers.Any() ? bestServers : servers;
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <summary>
        /// Returns from the current list a sync server by id
        /// </summary>
        /// <param name="id">the id to get</param>
        public static GTSyncServerDto GetSyncServer(long id)
        {
            var sutDbContext = GTContextProvider.LazyLoadContext.SutDbContext.Value;
            return sutDbContext.Db.GetSyncServer(id);
        }

        /// <summary>
        /// Finds best servers from pinging
        /// </summary>
        /// <param name="allServers">th servers to ping</param>
        private static List<GTSyncServerDto> FindBestServer(IEnumerable<GTSyncServerDto> allServers, string langFile)
        {
            // Drops servers that have no path or whose check throws. For each remaining server,
            // Ping is set to the elapsed milliseconds of the check on TxtPath combined with the
            // app system folder. The result is sorted ascending: A at 40 ms and B at 15 ms give
            // [B, A].
            return allServers.Where(srv =>
                {
                    if (srv.TxtPath.IsEmpty())
                    {
                        Logger.Debug("No path given for server {0}", srv.DisplayName);
                        return false;
                    }

                    try
                    {
                        var sw = new Stopwatch();
                        sw.Start();
                        var exists =
                            GTFileUtil.NetworkDirectoryExists(
                                GTFileUtil.PathCombine(srv.TxtPath, GTAppUtil.GetAppSystem()),
                                langFile);
                        sw.Stop();
                        srv.Ping = sw.ElapsedMilliseconds;
                        Logger.Debug(
                            exists
                                ? "Environment exists on server " + srv.DisplayName
                                : "Environment does not exist on server " + srv.DisplayName);
                        return exists;
                    }
                    catch (Exception e)
                    {
                        Logger.Debug(e);
                        return false;
                    }
                })
                .ToList()
                .OrderBy(x => x.Ping).ToList();
        }

        /// <summary>
        /// Saves the {tbx_sat_server} to LastUsedSatServer, used if we cant get another server
        /// </summary>
        /// <param name="syncServer"></param>
        private static void SaveToLastUsed(GTSyncServerDto syncServer)
        {
            // Writes to the user database, not the SUT database the server list came from.
            var userDbContext = GTContextProvider.LazyLoadContext.UserDatabaseContext.Value;
            userDbContext.Db.SaveLastSyncServer(syncServer);
        }
    }
}
