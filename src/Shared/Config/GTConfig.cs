/*
 * Keeps the settings dictionary as one JSON object of strings in a per-user stage folder. Read
 * uses the current UI culture and LightTheme when the folder or file is missing or anything
 * throws. Otherwise it replaces the dictionary with the file contents and may override lang from
 * the command line. Write creates the folder if needed, overwrites the file and logs failures at
 * debug level. It runs on every Set and Remove and again at pre-shutdown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GARDENOR.Context;
using Newtonsoft.Json;
using NLog;
using Shared.Extensions;
using Shared.Messages;
using Shared.Util;

namespace Shared.Config
{
    /// <summary>
    /// Per-user key/value settings stored as JSON, in a "Configurator" subfolder when started with
    /// gardenor:admin and in "Starter" otherwise.
    /// </summary>
    public class GTConfig : GTAbstractConfig
    {
        private const string GardenorConfig = "gardenor.config";

        public GTConfig(GTAppContext appContext)
            : base(appContext)
        {
        }

        protected override void Read()
        {
            try
            {
                GetConfigFile(out var configPath, out var file);

                // These defaults reach disk only at the next Set, Remove or shutdown.
                if (!GTFileUtil.DirectoryExists(configPath) || !File.Exists(file))
                {
                    Config["lang"] = CultureInfo.CurrentUICulture.Name;
                    Config["theme"] = "LightTheme";

                    return;
                }

                // If opening or parsing the file then throws, the catch leaves only the two
                // defaults.
                Config.Clear();

                using (var fileStream = File.OpenRead(file))
                using (var streamReader = new StreamReader(fileStream))
                {
                    // A file holding JSON null gives an empty dictionary, with no lang or theme.
                    Config = JsonConvert.DeserializeObject<Dictionary<string, string>>(streamReader.ReadToEnd())
                             ?? new Dictionary<string, string>();
                }

                // The command-line language applies only when a config file was read; on a first
                // start the early return above skips it.
                if (!_appContext.CmdArgs.ContainsKey("gardenor:lang") && !_appContext.CmdArgs.ContainsKey("gardenor:CL"))
                {
                    return;
                }

                // gardenor:CL takes precedence, and gardenor:lang is used only when CL is empty.
                // Any value other than de or fr, including an empty one, becomes en-EN.
                var language = _appContext.CmdArgs.GetCmdArg("gardenor:CL").IsEmpty() ? _appContext.CmdArgs.GetCmdArg("gardenor:lang") : _appContext.CmdArgs.GetCmdArg("gardenor:CL");

                // For example, gardenor:CL=FR matches case-insensitively and stores fr-FR.
                if (string.Equals("de", language, StringComparison.OrdinalIgnoreCase))
                {
                    Config["lang"] = "de-DE";
                }
                else if (string.Equals("fr", language, StringComparison.OrdinalIgnoreCase))
                {
                    Config["lang"] = "fr-FR";
                }
                else
                {
                    Config["lang"] = "en-EN";
                }
            }
            catch
            {
                Config["lang"] = CultureInfo.CurrentUICulture.Name;
                Config["theme"] = "LightTheme";
            }
        }

        protected override void SaveAtEnd(object recipient, GTPreShutdownMessage obj)
        {
            Write();
        }

        protected override void Write()
        {
            GetConfigFile(out var configPath, out var file);

            WriteFile(configPath, file);
        }

        private void GetConfigFile(out string configPath, out string file)
        {
            configPath = GARDENOR.Shared.Util.GTStageUtil.GetUserAppFolderWithStage(false);
            var cmd = _appContext.CmdArgs;
            file = GTFileUtil.PathCombine(configPath, cmd.ContainsKey("gardenor:admin") ? "Configurator" : "Starter", GardenorConfig);
        }

        private void WriteFile(string configPath, string file)
        {
            try
            {
                // This folder must match the one chosen in GetConfigFile, or the file is written
                // into a directory that may not exist.
                var folder = GTFileUtil.PathCombine(configPath, _appContext.CmdArgs.ContainsKey("gardenor:admin") ? "Configurator" : "Starter");

                if (!GTFileUtil.DirectoryExists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                // File.Create truncates an existing file, so the whole dictionary is rewritten
                // each time.
                using (var fileStream = File.Create(file))
                using (var streamWriter = new StreamWriter(fileStream))
                {
                    streamWriter.Write(JsonConvert.SerializeObject(Config));
                }
            }
            catch (Exception ex)
            {
                // A failed write is only logged, and the in-memory Config keeps its new values.
                Logger.Debug(ex);
            }
        }
    }
}
