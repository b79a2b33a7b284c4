/*
 * Registers this machine's public IP with a cloud license routing API when the license server
 * variable points at the cloud license host. The Quartz job checks the GT_LIC_SERVER environment
 * variable, marks the cloud license status and looks up the public IP. It then hands the IP, with
 * the tenant data from the starter context's license manager, to GTCloudRouteWorker, which posts
 * it as JSON.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using GARDENOR.Context;
using NLog;
using Quartz;
using Shared.AppStatus;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.Quartz;

/// <summary>
/// Quartz does not start a second run of this job for the same job key while one is still
/// executing.
/// </summary>
[DisallowConcurrentExecution]
public class GTCloudRouteJob : IJob
{
    public async Task Execute(IJobExecutionContext context)
    {
        // One host name is rewritten to the cloud host first, so a variable that names either host
        // passes the check below.
        var ltc = Environment.GetEnvironmentVariable("GT_LIC_SERVER")
                             ?.Replace("license.lichost.example", "cl-flexlm-01.lichost.example");
        if (ltc == null)
        {
            await Task.CompletedTask;
            return;
        }

        if (!ltc.Contains("cl-flexlm-01.lichost.example"))
        {
            await Task.CompletedTask;
            return;
        }

        GTMessenger.Send(new GTAddAppStatus(GTAppStates.CloudLicense));

        var pIp = GTCloudRouteWorker.GetPublicIp();
        if (pIp.IsEmpty())
        {
            await Task.CompletedTask;
            return;
        }

        var licServer = GTContextProvider.LazyLoadContext.StarterContext.Value.LicenseManager.CreoLicServerDto;
        // The boolean result is ignored, so failures show up only in the log that SendMessage
        // writes.
        GTCloudRouteWorker.RegisterIp(licServer.TenantId, licServer.TenantShortName, pIp);
        await Task.CompletedTask;
    }
}

internal static class GTCloudRouteWorker
{
    private const string url = "https://cl-flexlm-01-api.lichost.example/";
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    internal static string GetPublicIp()
    {
        try
        {
            using (var request = new System.Net.WebClient())
            {
                return request.DownloadString("https://api.ipify.org").Trim();
            }
        }
        catch (Exception e)
        {
            Logger.Error("Error during requesting IP: " + e.Message);
        }

        // The default for string is null, so a failed lookup returns null rather than an empty
        // string.
        return default;
    }

    internal static bool RegisterIp(string tenantId, string shortName, string pIp)
    {
        if (tenantId.IsEmpty() || shortName.IsEmpty() || pIp.IsEmpty())
        {
            return false;
        }

        // Serialised with the property names id, shortName, command and address, with command
        // fixed to register.
        var jsonContent = new
        {
            id = tenantId, shortName, command = "register", address = pIp
        };
        return SendMessage(jsonContent);
    }

    private static bool SendMessage(object requestBody)
    {
        var json = JsonSerializer.Serialize(requestBody);
        using (var httpClient = new HttpClient())
        {
            var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
            try
            {
                // Blocks on the POST and on reading the body; the response body is logged at info
                // level on success and at error level otherwise.
                var response = httpClient.PostAsync(url, httpContent).Result;
                if (response.IsSuccessStatusCode)
                {
                    Logger.Info(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    Logger.Error(response.Content.ReadAsStringAsync().Result);
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Debug(ex);

                return false;
            }
        }
    }
}
