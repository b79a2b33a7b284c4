/*
 * Loads the main sync server and its satellite servers from the database, then scans the main
 * server's shared service config folder to create or update a satellite record for each satellite
 * config file. FetchData fills MainServer and SatServer and sets DisableSatServer from the license
 * status or the stored system setting. It then calls FetchSatelliteConfigs, which runs in the
 * background and passes each file it finds to CreateSatServer on the dispatcher. Changes to
 * DisableSatServer are written back to the system environment record, except for the value read at
 * load time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.ViewModel.Controls;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;

using Shared;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTSyncServerResourceViewModel : GTBindableBaseNoValidation
{
    protected static readonly Logger Logger;
    private bool _askUser;
    private bool _disableSatServer;
    /// <summary>
    /// Set just before the stored setting is loaded so that SetDisableSatServer does not save back
    /// the value it has just read; it is cleared after one use.
    /// </summary>
    private bool _initDisableSatServer;

    static GTSyncServerResourceViewModel()
    {
        Logger = LogManager.GetLogger(typeof(App).ToString());
    }

    public GTSyncServerResourceViewModel() => SatServer = new ObservableCollection<GTSatServer>();

    public bool DisableSatServer
    {
        get => _disableSatServer;
        set
        {
            // Setting the value to false first shows a license warning, and the change is applied
            // only in the callback on an affirmative answer; on any other answer the field stays
            // as it was.
            if (!value && !_askUser)
                GTContextProvider.LazyLoadContext.StarterContext.Value.CheckAdvancedExtensions("Global_Lic_Warning", "Global_Lic_Warning_SatServer", ret =>
                {
                    if (ret == MessageDialogResult.Affirmative)
                        SetDisableSatServer(false);
                });
            else
            {
                _askUser = false;
                SetDisableSatServer(value);
            }
        }
    }

    public GTSyncServerDto MainServer { get; set; }
    public ObservableCollection<GTSatServer> SatServer { get; set; }

    public void FetchData(bool showError = false)
    {
        var satServer = SutDbContext.Db.GetSyncServers()
            .OrderBy(x => x.IntId)
            .ToList();
        MainServer = SutDbContext.Db.GetSyncServer(1);
        // The list is sorted by IntId and id 1 is the main server, so Skip(1) drops it when
        // present; for example, ids 1, 3, 4 give satellites 3 and 4.
        var sat = satServer.Exists(x => x.IntId == 1) ? satServer.Skip(1) : satServer;
        SatServer.Clear();
        foreach (var itm in sat)
            SatServer.Add(new GTSatServer(itm, MainServer?.TxtServername));
            
        // Without the advanced extension status, satellites are forced off; _initDisableSatServer
        // is not set on this path, so 1 is also written to the stored system environment.
        if (!StarterContext.GardeNorStati.Contains(GTGardenorStatus.AdvancedExt))
            DisableSatServer = true;
        else
        {
            _initDisableSatServer = true;
            DisableSatServer = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DisableSatServer
                               == 1;
        }
        FetchSatelliteConfigs(showError);
    }

    [Background]
    public void FetchSatelliteConfigs(bool showError = false)
    {
        var mainConfigPath = MainServer?.TxtServername;
        // Without a main server name no share path can be built.
        if (mainConfigPath.IsEmpty()) return;
        // For example, server srv01 gives
        // \\srv01\GTSTARTER\installdepot\gardenor-service-latest\conf.
        var configPath = @"\\" + mainConfigPath + @"\GTSTARTER\installdepot\gardenor-service-latest\conf";
        Logger.Info("Get satellite configs from: {0}", configPath);
        try
        {
            if (!CheckDirExists(configPath, showError)) return;
            // File names are lowercased, so the comparisons below ignore case.
            foreach (var file in Directory.GetFiles(configPath, "gt_service_*.cfg").Select(Path.GetFileName).Select(x => x.ToLower()))
            {
                if (file == $"gt_service_{mainConfigPath}.cfg".ToLower())
                    TryGetMainWebUrl(file, configPath);
                else if (file != "gt_service_main.cfg" && file != "gt_service_satellite.cfg" && file != "gt_service_share.cfg")
                {
                    var lines = File.ReadAllLines(GTFileUtil.PathCombine(configPath, file));
                    var settings = ReadConfigFile(lines);
                    // Keys are lowercased by ReadConfigFile; a file with no service.type, or with
                    // any type other than main, counts as a satellite.
                    if (!settings.TryGetValue("service.type", out string serviceType) || !string.Equals(serviceType, "main", StringComparison.OrdinalIgnoreCase))
                    {
                        string sharePath = string.Empty;
                        if (file.StartsWith("gt_service_share_", StringComparison.OrdinalIgnoreCase))
                            settings.TryGetValue("service.satellite.share", out sharePath);

                        // The lines are rejoined with '\n', so the stored content has LF line
                        // endings whatever the file used.
                        var content = Encoding.Default.GetBytes(string.Join('\n', lines));
                        // For example, gt_service_share_sat2.cfg gives sat2 and
                        // gt_service_sat1.cfg gives sat1.
                        string name = file.Replace("gt_service_share_", "").Replace("gt_service_", "").Replace(".cfg", "");
                        CreateSatServer(name, file, content, sharePath);
                    }
                }
            }
        }
        catch
        {
            // Any error ends the scan of the remaining files and is only logged.
            Logger.Info("Could not get satellite configs from: {0}", configPath);
        }
    }

    private bool CheckDirExists(string path, bool showError)
    {
        // A missing folder is created; if creation fails, the main server is reported as
        // unreachable and scanning stops.
        if (!Directory.Exists(path))
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch
            {
                if (showError)
                    GTMessenger.Send(new GTAskUserMessage("Global_Error", "SyncServer_Main_NotReachable", null, path, MessageDialogStyle.Affirmative, null, null));
                return false;
            }
        }

        // Missing write access only produces a warning; the method still returns true and scanning
        // continues.
        if (!GTFileUtil.HasWriteAccessToFolder(path, null, ""))
        {
            if (showError)
                GTMessenger.Send(new GTAskUserMessage("Dialog_No_Write_Access", "SyncServer_NoWriteAccess", null, path, MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
        }

        return true;
    }

    /// <summary>
    /// Runs through the dispatcher, so SatServer is changed on that thread rather than on the
    /// background thread of FetchSatelliteConfigs.
    /// </summary>
    [Dispatched]
    private void CreateSatServer(string name, string cfg, byte[] cfgContent, string sharePath)
    {
        try
        {
            // First throws when no satellite matches the name, which sends control to the insert
            // branch below; an exception from the save also leads there.
            var ss = SatServer.First(x => string.Equals(x.SyncServerDto.TxtServername, name, StringComparison.OrdinalIgnoreCase)).SyncServerDto;
            ss.DisplayName = name;
            ss.ConfigFileName = cfg;
            // The share path is overwritten only when a share file supplied one.
            if (!sharePath.IsEmpty())
                ss.TxtPath = sharePath;
            ss.ConfigFile = cfgContent;

            SutDbContext.Db.SaveSyncServer(ss);
        }
        catch
        {
            GTSyncServerDto ss = new()
            {
                IsMain = false,
                DisplayName = name,
                TxtServername = name,
                TxtPath = sharePath,
                ConfigFileName = cfg,
                ConfigFile = cfgContent
            };
            var rsult = SutDbContext.Db.SaveSyncServer(ss);
            SatServer.Add(new GTSatServer(rsult, MainServer.TxtServername));
        }
    }

    private Dictionary<string, string> ReadConfigFile(string[] lines)
    {
        var settings = new Dictionary<string, string>();

        foreach (string line in lines)
        {
            // Splits on every '=', so only the text between the first and second '=' is kept;
            // a=b=c yields value b.
            var kv = line.Split('=');
            if (kv.Length >= 2)
            {
                var key = kv[0].ToLower().Trim();
                // Keys starting with ';' are comment lines.
                if (!key.StartsWith(';'))
                    settings[key.Trim()] = kv[1].Trim();
            }
        }

        return settings;
    }

    private void SetDisableSatServer(bool val)
    {
        SetProperty(ref _disableSatServer, val);
        OnPropertyChanged(nameof(DisableSatServer));

        // Skips persisting the value that FetchData has just loaded from the stored setting.
        if (_initDisableSatServer)
        {
            _initDisableSatServer = false;
            return;
        }

        // Writes to system environment record 1, then reloads the handler's copy so later reads
        // see the new value.
        IGTStandardSystemEnvs systemEnv = SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1);
        systemEnv.DisableSatServer = (val) ? 1 : 0;
        SutDbContext.Db.Save(systemEnv);
        ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
    }

    private void TryGetMainWebUrl(string cfg, string path)
    {
        // Fills RestBase only while it is empty; a later matching line in the same file overwrites
        // an earlier one.
        if (MainServer != null && MainServer.RestBase.IsEmpty())
        {
            try
            {
                foreach (var line in File.ReadAllLines(GTFileUtil.PathCombine(path, cfg)))
                {
                    // The prefix check is case-sensitive, and the value is taken untrimmed from
                    // the second '='-separated piece.
                    if (line.StartsWith("service.rest.baseaddress"))
                    {
                        var val = line.Split('=');
                        if (val.Length >= 2)
                            MainServer.RestBase = val[1];
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
