/*
 * Holds a service configuration as an observable collection of key/value items, each of which may
 * be commented out with a leading ';'. It also holds a whitelist of environments taken from the
 * subfolders of a depot directory. ReadConfigFile parses the server's .cfg file from the conf
 * folder on the main server's install share. Saving writes the items back to that folder, stores
 * the same text in the SUT database, and deletes the old file after a rename. Property-change
 * handlers keep the whitelist selection and the EnvWhiteList item in step. Derived classes supply
 * the file naming and the server path.
 */
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.ValidationContext;
using Microsoft.WindowsAPICodePack.Dialogs;
using NLog;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace GARDENOR.Shared.ViewModel.Controls
{
   public abstract class GTBaseServerConfigViewModel : GTContextBasedObservableCollection<GTSyncServerConfigItem>
   {
      #region constants

      /// <summary>
      /// Pseudo-entry meaning no restriction; when selected it contributes an empty string to the
      /// whitelist value.
      /// </summary>
      private const string AllEnvs = "all environments";
      protected const string EnvWhiteListKey = "service.environment.whitelist";

      #endregion //constants


      #region members

      private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = LazyLoadContext.SutDbContext;
      /// <summary>
      /// Evaluated at construction so that the constructor can look up the main sync server.
      /// </summary>
      private readonly GTSyncContext _syncContext = LazyLoadContext.SyncContext.Value;
      private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = LazyLoadContext.UserDatabaseContext;
      private string _serverName;
      /// <summary>
      /// File name as last read; DoSaveAsFile and DoSaveInDb compare it with ConfigFileName to
      /// detect a rename.
      /// </summary>
      protected string OriginalFileName;

      /// <summary>
      /// Set while ReadConfigFile is parsing; SaveAsFile returns null as long as it is set.
      /// </summary>
      public bool ReadRunning;
      #endregion //members


      #region public members 

      public bool Changed
      {
         get;
         set;
      }

      public string ConfigFileName
      {
         get;
         set;
      }
      public GTSyncServerConfigItem EnvWhiteList => GetValue(EnvWhiteListKey);

      /// <summary>
      /// The setter recomputes ConfigFileName through the derived SetConfigFileName and marks the
      /// model as changed.
      /// </summary>
      public string ServerName
      {
         get
         {
            return _serverName;
         }
         set
         {
            _serverName = value;
            SetConfigFileName();
            Changed = true;
         }
      }
      public ObservableCollection<GTWhiteListItem> WhiteList
      {
         get;
         set;
      }
      #endregion //public members


      #region ctor

      protected GTBaseServerConfigViewModel()
      {
         // Accessing EnvWhiteList here adds the whitelist key as the first item of the collection.
         EnvWhiteList.ConfigValue = string.Empty;
         WhiteList = new ObservableCollection<GTWhiteListItem> { CreateItem(AllEnvs) };
         // Uses the path of the first sync server flagged as main; with none, the value is null
         // and the parent of the application root is tried instead.
         var cadDepot = _syncContext.GetSyncServer.FirstOrDefault(x => x.IsMain)?.TxtPath;
         if (cadDepot.IsEmpty())
         {
            cadDepot = Directory.GetParent(GTAppUtil.GetRootDir())?.FullName;
            if (cadDepot.IsEmpty())
            {
               return;
            }
         }
         GetWhiteListEnvs(cadDepot);
      }

      /// <summary>
      /// this() runs first, so the whitelist choices exist before ReadConfigFile marks the selected
      /// ones.
      /// </summary>
      protected GTBaseServerConfigViewModel(string cfg, string mainServer) : this()
      {
         ServerName = GetServerName(cfg);
         ReadConfigFile(mainServer);
      }

      #endregion //ctor




      #region abstract methods

      /// <summary>
      /// Müssen beim Ableiten implementiert werden und den ServerNamen aus der cfg Datei liefern
      /// </summary>
      /// <param name="cfg"></param>
      /// <returns></returns>
      protected abstract string GetServerName(string cfg);

      /// <summary>
      /// Müssen beim Ableiten implementiert werden und den Server Pfad liefern
      /// </summary>
      /// <returns></returns>
      protected abstract string GetServerPath();

      /// <summary>
      ///  Müssen beim Ableiten implementiert werden und den FilenNamen liefern.
      /// </summary>
      /// <returns></returns>
      protected abstract void SetConfigFileName();

      #endregion //abstract methods
      #region protected methods

      protected GTSyncServerDto DoSaveAsFile(string mainServer)
      {
         // The same conf folder that ReadConfigFile reads from.
         var confDir = "\\\\" + mainServer + "\\GTSTARTER\\installdepot\\gardenor-service-latest\\conf";
         try
         {
            StringBuilder sb = new();

            // Writes one line per item in collection order; a commented item with key debug and
            // value 0 becomes ";debug=0".
            foreach (var item in this)
            {
               sb.AppendLine(item.IsCommented
                   ? ";" + item.ConfigKey + "=" + item.ConfigValue
                   : item.ConfigKey + "=" + item.ConfigValue);
            }

            // WriteFile does not rethrow, so the database save below still runs if writing fails.
            WriteFile(confDir, sb.ToString());

            var result = DoSaveInDb(sb.ToString());
            // The old file is deleted only after a rename, and only if the new file exists in
            // confDir. For example, when "gt_service_a.cfg" was renamed to "gt_service_b.cfg", the
            // old file is removed only once the new one is in place.
            if (!string.Equals(OriginalFileName, ConfigFileName, StringComparison.OrdinalIgnoreCase)
                && File.Exists($@"{confDir}\{ConfigFileName}"))
            {
               GTFileUtil.Delete($@"{confDir}\{OriginalFileName}", true, true);
            }

            ResetChanged();
            return result;
         }
         catch (Exception e)
         {
            // Any failure is logged and reported to the caller as null.
            Logger.Error(e);
            return null;
         }
      }

      /// <summary>
      /// gibt das Configitem zurück
      /// </summary>        
      /// <param name="configKey">der ConfigKey</param>
      protected GTSyncServerConfigItem GetValue(string configKey)
      {
         // Keys match exactly and case-sensitively; a missing key gets an empty, active item
         // appended, so the property getters always yield an item.
         if (ContainsKey(configKey))
         {
            return this.First(x => x.ConfigKey == configKey);
         }

         var newItem = new GTSyncServerConfigItem(configKey, "", false);
         Add(newItem);
         return newItem;
      }

      protected void ResetChanged()
      {
         foreach (var item in this)
         {
            item.Changed = false;
         }

         Changed = false;
      }

      #endregion //props


      #region public methods

      /// <summary>
      /// Server Config aus der Datei lesen
      /// </summary>
      public void ReadConfigFile(string mainServer)
      {
         // Set first so that SaveAsFile returns null while the file is being parsed.
         ReadRunning = true;
         var confDir = $@"\\{mainServer}" + "\\GTSTARTER\\installdepot\\gardenor-service-latest\\conf";

         var newFile = confDir + "\\" + ConfigFileName;
         // Recorded even when the file is missing, so a later save can still detect a rename.
         OriginalFileName = ConfigFileName;

         if (!File.Exists(newFile))
         {
            // A missing file leaves the current values and the whitelist selection untouched.
            ReadRunning = false;
            return;
         }

         var cfg = File.ReadAllLines(newFile);
         foreach (var row in cfg)
         {
            // The line is split at the first '=' only, so a value may itself contain '=';
            // lines without '=' are skipped.
            var tmpEntry = row.Split('=', 2);
            if (tmpEntry.Length < 2)
               continue;

            // For the line "; Service.Rest.Port = 8092", the key becomes "; service.rest.port".
            // Stripping ';' then gives "service.rest.port", marked as commented, with the value
            // "8092".
            var configKey = tmpEntry[0].ToLower().Trim();
            SetValue(configKey.TrimStart(';').Trim(), tmpEntry[1].Trim(), configKey.StartsWith(';'));
         }

         // Runs after all rows so that EnvWhiteList holds the value from the file.
         InitWhiteList();

         foreach (var item in this)
         {
            item.Changed = false;
         }

         OriginalFileName = ConfigFileName;

         ResetChanged();

         ReadRunning = false;
      }

      /// <summary>
      /// Returns null while a read is in progress; otherwise returns the saved DTO, or null if
      /// saving failed.
      /// </summary>
      public virtual GTSyncServerDto SaveAsFile(string mainServer)
      {
         if (ReadRunning)
         {
            return null;
         }

         return DoSaveAsFile(mainServer);
      }

      #endregion //public methods


      #region private methods

      /// <summary>
      ///   prüft den Key
      /// </summary>
      /// <param name="configKey">der ConfigKey</param>
      /// <returns>true, wenn im Dictionary enthalten ist</returns>
      private bool ContainsKey(string configKey)
      {
         // Linear scan with exact, case-sensitive comparison.
         return this.Any(x => x.ConfigKey == configKey);
      }

      private GTWhiteListItem CreateItem(string item)
      {
         var whiteListItem = new GTWhiteListItem(item);
         // Subscribed through WeakEventManager, so the item's event does not keep this view model
         // alive.
         WeakEventManager<GTWhiteListItem, PropertyChangedEventArgs>.AddHandler(whiteListItem, nameof(whiteListItem.PropertyChanged), WhiteListItem_PropertyChanged);
         return whiteListItem;
      }

      /// <summary>
      ///   in der Datenbank speichern
      /// </summary>
      /// <param name="cfgContent">der Cfg File Content</param>
      private GTSyncServerDto DoSaveInDb(string cfgContent)
      {
         try
         {
            var serverNames = SutDbContext.Db.GetSyncServers();
            string localServerName = ServerName;
            // After a rename, the existing record is looked up by the old server name, so it is
            // updated rather than duplicated. With "gt_service_a.cfg" renamed to
            // "gt_service_b.cfg", the lookup uses "a" and the record is then saved as "b".
            if (!OriginalFileName.IsEmpty() && !string.Equals(OriginalFileName, ConfigFileName, StringComparison.OrdinalIgnoreCase))
            {
               localServerName = GetServerName(OriginalFileName);
            }
            // A server with no record gets a new DTO.
            var dto = serverNames.Find(x => string.Equals(x.TxtServername, localServerName, StringComparison.OrdinalIgnoreCase))
                      ?? new GTSyncServerDto();
            dto.TxtServername = ServerName;
            dto.TxtPath = GetServerPath();
            dto.ConfigFileName = ConfigFileName;
            // Stores the same text that was written to the file, encoded with Encoding.Default.
            dto.ConfigFile = Encoding.Default.GetBytes(cfgContent);

            // The database save is routed to the UI thread through the dispatcher helper.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
               SutDbContext.Db.SaveSyncServer(dto);
            });
            return dto;
         }
         catch
         {
            return null;
         }
      }

      /// <summary>
      /// Adds each immediate subfolder name of the depot as a whitelist entry; subfolders "dev" and
      /// "prod" give those entries after AllEnvs.
      /// </summary>
      private void GetWhiteListEnvs(string cadDepot)
      {
         try
         {
            if (!Directory.Exists(cadDepot))
            {
               // A depot path that does not exist falls back to the parent of the application root
               // directory.
               cadDepot = Directory.GetParent(GTAppUtil.GetRootDir())?.FullName;
               if (cadDepot.IsEmpty())
               {
                  return;
               }
            }

            foreach (var directory in Directory.GetDirectories(cadDepot))
            {
               WhiteList.Add(CreateItem(Path.GetFileName(directory)));
            }
         }
         catch (Exception e)
         {
            // Errors are logged, and any entries already added remain.
            Logger.Error(e);
         }
      }

      private void InitWhiteList()
      {
         // An empty value means no restriction, so the AllEnvs entry is selected.
         if (EnvWhiteList.ConfigValue.IsEmpty())
         {
            WhiteList.First(x => x.Item == AllEnvs).IsSelected = true;
            return;
         }
         // The names are split before any selection is made, because each selection feeds back
         // into EnvWhiteList.ConfigValue through WhiteListItem_PropertyChanged.
         var envs = EnvWhiteList.ConfigValue.Split(',');
         foreach (var env in envs)
         {
            try
            {
               // Names are compared untrimmed, so " prod" does not match "prod". Names missing
               // from the whitelist make First throw, and the empty catch skips them.
               WhiteList.First(x => x.Item == env).IsSelected = true;
            }
            catch
            {

            }
         }
      }

      /// <summary>
      /// Returns the chosen folder path, or null if the dialog was not confirmed.
      /// </summary>
      private static string OpenFolderDialog(string rootDir)
      {
         var dialog = new CommonOpenFileDialog
         {
            InitialDirectory = rootDir,
            IsFolderPicker = true,
            Multiselect = false
         };

         if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
            return null;

         return dialog.FileName;
      }

      private void SetValue(string configKey, string value, bool isCommented)
      {
         if (ContainsKey(configKey))
         {
            var item = this.First(x => x.ConfigKey == configKey);
            // A commented line never overrides an active value. If the file has "debug=1" followed
            // by ";debug=0", the item stays active with the value 1, while an active line does
            // replace a commented one.
            if (isCommented && !item.IsCommented)
            {
               return;
            }

            item.ConfigValue = value;
            item.IsCommented = isCommented;
            return;
         }

         var newItem = new GTSyncServerConfigItem(configKey, value, isCommented);
         Add(newItem);
      }

      private void WhiteListItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (sender is not GTWhiteListItem whiteListItem)
         {
            return;
         }

         // Rebuilds the value from the selected entries: "dev" and "prod" selected give
         // "dev,prod", and AllEnvs alone gives an empty string.
         EnvWhiteList.ConfigValue = string.Join(',', WhiteList.Where(x => x.IsSelected)
                                                         .Select(x => x.Item == AllEnvs ? string.Empty : x.Item));

         if (!whiteListItem.IsSelected)
         {
            return;
         }

         // Keeps AllEnvs exclusive, and each deselection re-enters this handler to rebuild the
         // value. Selecting "dev" while AllEnvs is selected first yields ",dev", then "dev" once
         // AllEnvs is cleared.
         if (whiteListItem.Item == AllEnvs)
         {
            foreach (GTWhiteListItem item in WhiteList.Where(item => item != whiteListItem))
            {
               item.IsSelected = false;
            }
         }
         else
         {
            WhiteList.First(x => x.Item == AllEnvs).IsSelected = false;
         }
      }
      /// <summary>
      /// Logger named after the App type.
      /// </summary>
      protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

      /// <summary>
      /// Overwrites the config file in confDir and does not rethrow on failure. Instead it asks the
      /// user whether to choose another folder and writes the same content there; errors from that
      /// second write are only logged.
      /// </summary>
      private void WriteFile(string confDir, string content)
      {
         string newFile = confDir + "\\" + ConfigFileName;
         try
         {
            using (StreamWriter sw = new(newFile))
            {
               sw.Write(content);
            }
         }
         catch
         {
            GTMessenger.Send(new GTAskUserMessage("Global_Error",
                                                  "SyncServer_SatConfig_ErrorSave",
                                                  null,
                                                  new object[]
                                                  {
                                                      ConfigFileName,
                                                      confDir
                                                  },
                                                  MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative,
                                                  ret =>
                                                  {
                                                     if (ret != MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative)
                                                        return;

                                                     // The dialog starts without an initial directory;
                                                     // cancelling it abandons the retry.
                                                     confDir = OpenFolderDialog(string.Empty);
                                                     if (confDir == null)
                                                        return;
                                                     newFile = confDir + "\\" + ConfigFileName;
                                                     try
                                                     {
                                                        using (StreamWriter sw = new(newFile))
                                                        {
                                                           sw.Write(content);
                                                        }
                                                     }
                                                     catch (Exception e)
                                                     {
                                                        Logger.Error(e);
                                                     }
                                                  },
                                                  GTAskUserMessage.YesNoDialogSettings));
         }

      }
      #endregion //private methods


   }
}
