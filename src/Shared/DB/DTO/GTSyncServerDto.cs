/*
 * Holds one sync server's settings for data binding, with getters that fill in fallbacks and
 * expand environment variables in the stored text. The copy constructor copies the backing fields,
 * so raw values carry over rather than computed getter results. DeleteSatellite takes the main
 * server and can first ask the hub at the main server's REST base to delete this satellite by
 * name. It then removes this server's info file and config file from the main server's share and
 * deletes the database row by IntId. RestoreConfigFile writes the stored config bytes back into
 * that same conf folder.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using NLog;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;
using Shared.ViewModel;
using GTYesNo = Shared.Enums.SUT.GTYesNo;

namespace Shared.DB.DTO;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTSyncServerDto : GTBindableBaseNoValidation
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTSyncServerDto).ToString());

    private string _configFileName;
    private string _displayName;
    private string _txtPath;
    private string _txtServername;

    public GTSyncServerDto()
    {
    }

    /// <summary>
    /// IsSelected is not copied, so a copy always starts unselected.
    /// </summary>
    public GTSyncServerDto(GTSyncServerDto other)
    {
        Active = other.Active;
        CheckSumValidate = other.CheckSumValidate;
        ConfigFile = other.ConfigFile;
        // Copying fields instead of properties keeps the display-name fallback and environment
        // expansion from being baked into the copy.
        _configFileName = other._configFileName;
        _displayName = other._displayName;
        IntId = other.IntId;
        IsMain = other.IsMain;
        Ping = other.Ping;
        RestBase = other.RestBase;
        SyncType = other.SyncType;
        TxtComment = other.TxtComment;
        _txtPath = other._txtPath;
        _txtServername = other._txtServername;
    }

    public GTYesNo Active { get; set; }

    /// <summary>
    ///     ChecksumValidate
    /// </summary>
    public GTYesNo CheckSumValidate { get; set; }

    /// <summary>
    ///     ConfigFile
    /// </summary>
    public byte[] ConfigFile { get; set; }

    /// <summary>
    ///     ConfigFileName
    /// </summary>
    public string ConfigFileName
    {
        // An empty stored name reads as string.Empty, so the path strings built from it still
        // concatenate.
        get => _configFileName.IsEmpty() switch
        {
            false => _configFileName,
            true => string.Empty
        };
        set => _configFileName = value;
    }

    /// <summary>
    ///     DisplayName
    /// </summary>
    public string DisplayName
    {
        // An empty display name falls back to the expanded server name.
        get => _displayName.IsEmpty() switch
        {
            false => _displayName,
            true => TxtServername
        };
        set => _displayName = value;
    }

    public long IntId { get; set; }

    /// <summary>
    ///     IsMain
    /// </summary>
    public bool IsMain { get; set; }

    /// <summary>
    ///     IsSelected
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    ///     Ping
    /// </summary>
    public long Ping { get; set; }

    /// <summary>
    ///     RestBase
    /// </summary>
    public string RestBase { get; set; }

    /// <summary>
    ///     SyncType
    /// </summary>
    public GTSyncType SyncType { get; set; }

    /// <summary>
    ///     TxtComment
    /// </summary>
    public string TxtComment { get; set; }

    /// <summary>
    ///     TxtPath
    /// </summary>
    public string TxtPath
    {
        // Environment tokens are expanded on every read: "%TEMP%\sync" gives the machine's temp
        // folder followed by "\sync". An empty path gives null, whereas the other text getters
        // give string.Empty.
        get => _txtPath.IsEmpty() switch
        {
            false => Environment.ExpandEnvironmentVariables(_txtPath),
            true => null
        };
        set => _txtPath = value;
    }

    /// <summary>
    ///     TxtPathDisplay
    /// </summary>
    public string TxtPathDisplay
    {
        // Returns the unexpanded text, so an editor bound here keeps tokens such as "%TEMP%"
        // intact.
        get => _txtPath;
        set => _txtPath = value;
    }

    /// <summary>
    ///     TxtServername
    /// </summary>
    public string TxtServername
    {
        get => _txtServername.IsEmpty() switch
        {
            false => Environment.ExpandEnvironmentVariables(_txtServername),
            _ => string.Empty
        };
        set => _txtServername = value;
    }

    /// <summary>
    /// isActive gates only the hub call; the files and the database row are removed in both cases.
    /// </summary>
    public void DeleteSatellite(GTSyncServerDto mainServer, bool isActive)
    {
        if (isActive)
        {
            var restBase = mainServer.RestBase;
            if (restBase.IsEmpty())
            {
                restBase = $"http://{mainServer.TxtServername}:8092";
            }
            CallDeleteMethod(restBase).ConfigureAwait(true);
        }

        // The satellite info file is named after this server, e.g. gardenor_satellite_info_sat02.json
        // in the main server's results share.
        var serverDataFileName =
            $"\\\\{mainServer.TxtServername}\\GTSTARTER\\installdepot\\gardenor-service-latest\\results" +
            $"\\gardenor_satellite_info_{TxtServername}.json";

        // This is the same conf folder that RestoreConfigFile writes to.
        var configFileName = $"\\\\{mainServer.TxtServername}\\GTSTARTER\\installdepot\\gardenor-service-latest\\conf" +
                             $"\\{ConfigFileName}";

        GTFileUtil.Delete(serverDataFileName, true, true);
        GTFileUtil.Delete(configFileName, true, true);

        // The row is deleted after both file deletions have run.
        SutDbContext.Db.DeleteSyncServer(IntId);
    }

    public bool RestoreConfigFile(string mainServerName)
    {
        var configPath = @"\\" + mainServerName + @"\GTSTARTER\installdepot\gardenor-service-latest\conf\" + ConfigFileName;
        try
        {
            using var outputFile = new StreamWriter(configPath);
            // The bytes are decoded with Encoding.Default and written as text. Any exception here
            // is logged and reported as false.
            outputFile.Write(Encoding.Default.GetString(ConfigFile));
            return true;
        }
        catch (Exception e)
        {
            Logger.Error(e);
            return false;
        }
    }

    private async Task<string> CallDeleteMethod(string restBase)
    {
        HubConnection connection = new HubConnectionBuilder()
            .WithUrl($"{restBase}/satellite")
            .Build();

        try
        {
            // The hub must be started before Delete can be invoked. A failure at any step is
            // logged and not rethrown, and the method returns string.Empty in both cases.
            await connection.StartAsync();

            await connection.InvokeAsync("Delete", TxtServername);

            await connection.StopAsync();
            connection = null;
        }
        catch (Exception e)
        {
            Logger.Error("Could not delete service on satellite. Error: {0}", e);
        }

        return string.Empty;
    }
}
