/*
 * Admin settings menu of the configurator, wired to a GTAdminMainViewModel. It mirrors language,
 * theme and app-status changes that arrive through GTMessenger into menu check states and
 * visibility, and it exports or imports computer and user lists as XML. Exports read the database,
 * serialize the records, indent the XML and save it through a file dialog. Imports parse one file
 * both as computers and as users, then run whichever list has more named records through a chain
 * of confirmation dialogs before writing to the database. The remaining handlers open help
 * documents, start the starter process, reset the window size or reload the database.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using NLog;

using GARDENOR.Context;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Import;
using GARDENOR.Shared.UI;
using GARDENOR.Shared.Util;
using GARDENOR.ViewModel;

using global::Shared;
using global::Shared.AppStatus;
using global::Shared.Extensions;
using global::Shared.Messages;
using global::Shared.Messages.Impl;
using global::Shared.Threading;
using global::Shared.UI;
using global::Shared.Util;
using global::Shared.ViewModel;

using System;
using System.Diagnostics;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Windows.Automation.Peers;

namespace GARDENOR.Configurator.UI;

public partial class GTAdminSettingsMenu: GTAbstractSettingsMenu
{
   private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

   /// <summary>
   /// Registers for status and config messages before setting the initial states, then calls
   /// AfterAppStatusChanged with nulls, which works because that handler ignores its arguments and
   /// reads AppContext instead.
   /// </summary>
   public GTAdminSettingsMenu(GTAdminMainViewModel mainVm)
   {
      this.InitializeComponent();
      this.DataContext = mainVm;
      this.LangMenuItem.ItemsSource = GTAbstractGlobals.SelectableLangs;
      GTMessenger.Register<GTAppStatusChangedMessage>(this, this.AfterAppStatusChanged);
      GTMessenger.Register<GTConfigChangeMessage>(this, this.AfterConfigChanged);

      this.SetLangStates(StarterContext.Config.Get("lang"));
      this.SetThemeStates(StarterContext.Config.Get("theme"));
      this.AfterAppStatusChanged(null, null);
   }

   private GTAppContext AppContext => GTContextProvider.AppContext;

   private void About(object sender, RoutedEventArgs e)
   {
      GTAbout about = new GTAbout(GTAppUtil.GetHelpFile("about.html"));
      GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, about, delegate
      {
         about.ShowBrowser();
      }));
   }

   /// <summary>
   /// Opens the clicked element's own context menu just below it, 2 units down; elements without a
   /// context menu are ignored, and any exception while opening or placing it is swallowed.
   /// </summary>
   private void AddPresetButton_Click(object sender, RoutedEventArgs e)
   {
      if (!(sender is FrameworkElement element))
         return;
      if (element.ContextMenu == null)
         return;
      try
      {
         element.ContextMenu.IsOpen = true;
         element.ContextMenu.PlacementTarget = element;
         element.ContextMenu.Placement = PlacementMode.Bottom;
         element.ContextMenu.HorizontalOffset = 0.0;
         element.ContextMenu.VerticalOffset = 2.0;
      }
      catch
      {
      }
   }

   /// <summary>
   /// Marshals to the UI thread. With a Network or Local state both items are hidden; otherwise the
   /// checkbox mirrors the UnderConstruction state and the sync button is disabled while that state
   /// is active.
   /// </summary>
   private void AfterAppStatusChanged(Object recipient, GTAppStatusChangedMessage msg)
   {
      GTDispatcherHelper.CheckBeginInvokeOnUI(delegate
      {
         if (this.AppContext.AppStatus.Contains(GTAppStates.Network) || this.AppContext.AppStatus.Contains(GTAppStates.Local))
         {
            this.UnderConstruction.Visibility = Visibility.Collapsed;
            this.StartSynchronization.Visibility = Visibility.Collapsed;
         }
         else
         {
            this.UnderConstruction.Visibility = Visibility.Visible;
            this.StartSynchronization.Visibility = Visibility.Visible;
            this.UnderConstruction.IsChecked = this.AppContext.AppStatus.Contains(GTAppStates.UnderConstruction);
            this.StartSynchronization.IsEnabled = !this.AppContext.AppStatus.Contains(GTAppStates.UnderConstruction);
         }
      });
   }

   /// <summary>
   /// Any key other than "lang" is treated as a theme value; SetThemeStates leaves the checks
   /// unchanged for values it does not know.
   /// </summary>
   private void AfterConfigChanged(Object recipient, GTConfigChangeMessage obj)
   {
      if (obj.Key == "lang")
         this.SetLangStates(obj.NewValue);
      else
         this.SetThemeStates(obj.NewValue);
   }

   /// <summary>
   /// The language code comes from the clicked item's Tag; the change message is sent even when the
   /// source is not a MenuItem.
   /// </summary>
   private void ChangeLang(object sender, RoutedEventArgs e)
   {
      MenuItem? item = e.OriginalSource as MenuItem;
      if (item != null)
      {
         GTAbstractMainViewModel.ChangeLang(item.Tag.ToString());
      }

      GTMessenger.Send(new GTLangChangeMessage());
   }

   /// <summary>
   /// The theme is identified by the menu item's Name, so names such as DarkThemeEntry must match
   /// what ChangeTheme expects.
   /// </summary>
   private void ChangeTheme(object sender, RoutedEventArgs e)
   {
      if (e.OriginalSource is MenuItem originalSource)
      {
         GTAbstractMainViewModel.ChangeTheme(originalSource.Name);
      }
   }

   /// <summary>
   /// Visibility is recomputed on every opening, so CanSwitchUser is asked each time the menu is
   /// shown.
   /// </summary>
   private void ContextMenu_OnOpened(object sender, RoutedEventArgs e)
   {
      this.SwitchUserItem.Visibility = this.CanSwitchUser() ? Visibility.Visible : Visibility.Collapsed;
   }
   
   /// <summary>
   /// An empty database only shows an information dialog; no file dialog is opened.
   /// </summary>
   private void DoComputerExport(object sender,RoutedEventArgs e)
   {
      List<GTImportCmp> computers = GTExportUtil.AsImportCmp(this.SutDbContext.Db.GetAllComputer());

      if (computers.Count == 0)
      {
         GTMessenger.Send(new GTAskUserMessage("Global_Information", "Dialog_Export_NoComputer", MessageDialogStyle.Affirmative));
         return;
      }
         
      
      String xml = SerializeObject(computers);

      WriteXml(xml, "computerExport.xml", "Export Computer List");
   }

   /// <summary>
   /// Reads the whole file and deserializes it as a list under the given root element name; a
   /// mismatching root or malformed XML throws to the caller.
   /// </summary>
   private static List<GTImportUsr> DoGetImoprtUsrs(string filename, string rootAttribute)
   {
      XmlSerializer xmlSerializer = new(typeof(List<GTImportUsr>), new XmlRootAttribute(rootAttribute));
      StringReader xmlReader = new(File.ReadAllText(filename));
      return (List<GTImportUsr>)xmlSerializer.Deserialize(xmlReader);
   }

   private static List<GTImportCmp> DoGetImportCmps(string filename, string rootAttribute)
   {
      XmlSerializer xmlSerializer = new(typeof(List<GTImportCmp>), new XmlRootAttribute(rootAttribute));
      StringReader xmlReader = new(File.ReadAllText(filename));
      return (List<GTImportCmp>)xmlSerializer.Deserialize(xmlReader);
   }

   private void DoUserExport(object sender, RoutedEventArgs e)
   {
      List<GTImportUsr> users = GTExportUtil.AsImportUser(this.SutDbContext.Db.GetAllUser());

      if (users.Count == 0)
      {
         GTMessenger.Send(new GTAskUserMessage("Global_Information", "Dialog_Export_NoUser", MessageDialogStyle.Affirmative));
         return;
      }
         
      
      String xml = SerializeObject(users);

      WriteXml(xml, "userExport.xml", "Export User List");
   }

   /// <summary>
   /// Each parse failure is swallowed and leaves an empty list. Only records with a non-empty name
   /// count. Computers win only with a strictly larger count, so 3 computers and 3 users import
   /// users, and 0 and 0 shows the failure dialog.
   /// </summary>
   private void DoXmlImport(object sender, RoutedEventArgs e)
   {
      OpenFileDialog openFileDialog = new()
      {
         Filter = "XML files (*.xml)|*.xml"
      };
      
      bool? result = openFileDialog.ShowDialog();

      if (result != true)
         return;

      String filename = openFileDialog.FileName;
      
      List<GTImportCmp> cmpList = new();
      List<GTImportUsr> usrList = new();

      try
      {
         cmpList = GetImportCmps(filename);
      }
      catch
      {
         // ignored
      }

      try
      {
         usrList = GetImportUsrs(filename);
      }
      catch
      {
         // ignored
      }


      int countCmps = cmpList.Count(x => !x.COMPUTERNAME.IsEmpty());
      int countUsrs = usrList.Count(x => !x.USERNAME.IsEmpty());

      if (countCmps == 0 && countUsrs == 0)
      {
         GTMessenger.Send(new GTAskUserMessage("Dialog_Import_Failed", "Dialog_Import_Failed_Cause", MessageDialogStyle.Affirmative, dialogSettings: GTAskUserMessage.OkCancelDialogSettings));
         return;
      }

      if (countCmps > countUsrs)
         this.ImportComputer(cmpList);
      else
         this.ImportUsers(usrList);
      

   }

   private void ForceStartSynchronization(object sender, RoutedEventArgs e) => GTMessenger.Send(new GTForceSynchronizationMessage());

   /// <summary>
   /// If the "ROOT" attempt throws, the second attempt's exception is not caught here and reaches
   /// the caller.
   /// </summary>
   private static List<GTImportCmp> GetImportCmps(string filename)
   {
      try
      {
         return DoGetImportCmps(filename, "ROOT");
      }
      catch
      {
         return DoGetImportCmps(filename, "ArrayOfRECORD"); // try different casing
      }
   }
   
   private static List<GTImportUsr> GetImportUsrs(string filename)
   {
      try
      {
         return DoGetImoprtUsrs(filename, "ROOT");
      }
      catch
      {
         return DoGetImoprtUsrs(filename, "ArrayOfRECORD"); // try different casing
      }
   }

   /// <summary>
   /// Two nested dialogs: the first answer decides whether existing computers are cleared (anything
   /// but Affirmative keeps them), the second shows the record count and must be Affirmative before
   /// the database is touched.
   /// </summary>
   private void ImportComputer(IReadOnlyCollection<GTImportCmp> cmpList)
   {
      GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_Old_Computer", "Global_Empty", MessageDialogStyle.AffirmativeAndNegative, ret =>
      {
         
         bool deleteBeforeImport = ret == MessageDialogResult.Affirmative;
         
         GTMessenger.Send(new GTAskUserMessage("Dialog_Import_Computer", "Dialog_Import_Computer_Succ", null, cmpList.Count, MessageDialogStyle.AffirmativeAndNegative, delegate(MessageDialogResult ret2)
         {
            if(ret2 != MessageDialogResult.Affirmative)
               return;
            
            IGTDataBase db = this.SutDbContext.Db;
            if (deleteBeforeImport)
               db.ClearComputers();
            
            // Clearing runs before the import, so a cleared table is refilled only from the file.
            db.ImportCmps(cmpList);

            // The false flag marks a computer import; ImportUsers sends true once the success
            // dialog is closed.
            GTMessenger.Send(new GTAskUserMessage("Dialog_Import_Succ", "Dialog_Import_Computer_Succ_Info", MessageDialogStyle.Affirmative, callback: _ => { GTMessenger.Send(new GTXmlImportedMsg(false)); }, dialogSettings: GTAskUserMessage.OkCancelDialogSettings));
         },GTAskUserMessage.YesNoDialogSettings
         
         ));
         
      }, GTAskUserMessage.YesNoDialogSettings));
   }
   
   /// <summary>
   /// Same dialog chain as ImportComputer, applied to the user table.
   /// </summary>
   private void ImportUsers(IReadOnlyCollection<GTImportUsr> usrList)
   {
      GTMessenger.Send(new GTAskUserMessage("Dialog_Delete_Old_Users", "Global_Empty", MessageDialogStyle.AffirmativeAndNegative, ret =>
      {
         
         bool deleteBeforeImport = ret == MessageDialogResult.Affirmative;
         
         GTMessenger.Send(new GTAskUserMessage("Dialog_Import_Users", "Dialog_Import_Users_Succ", null, usrList.Count, MessageDialogStyle.AffirmativeAndNegative, delegate(MessageDialogResult ret2)
         {
            if(ret2 != MessageDialogResult.Affirmative)
               return;
            
            IGTDataBase db = this.SutDbContext.Db;
            if (deleteBeforeImport)
               db.ClearUsers();
            
            db.ImportUsers(usrList);

            GTMessenger.Send(new GTAskUserMessage("Dialog_Import_Succ", "Dialog_Import_Users_Succ_Info", MessageDialogStyle.Affirmative, callback: _ => { GTMessenger.Send(new GTXmlImportedMsg(true)); }, dialogSettings: GTAskUserMessage.OkCancelDialogSettings));
         }, GTAskUserMessage.YesNoDialogSettings));
      }, GTAskUserMessage.YesNoDialogSettings));
   }

   /// <summary>
   /// Hands the UnderConstruction checkbox to the view model, which may update it; nothing happens
   /// if the DataContext is not a GTAbstractMainViewModel.
   /// </summary>
   private void LeaveConstructionMode()
   {
      (this.DataContext as GTAbstractMainViewModel)?.LeaveConstructionModeAsync(this.UnderConstruction);
   }

   /// <summary>
   /// Runs in the tunneling preview phase, so every key reaches ExecuteShortcut before the menu
   /// handles it; e.Handled is never set here.
   /// </summary>
   private void Menu_OnPreviewKeyDown(object sender, KeyEventArgs e)
   {
      if (!(this.DataContext is GTAdminMainViewModel ctx))
         return;
      ctx.ExecuteShortcut(e.Key);
   }

   /// <summary>
   /// Opening through the shell lets the system's default viewer handle the PDF. A missing file or
   /// viewer is logged with the path at Info and with details at Debug, and no dialog is shown.
   /// </summary>
   private void OpenHelp(object sender, RoutedEventArgs e)
   {
      String helpDocument = GTFileUtil.PathCombine(GTAppUtil.GetGlobalHelpFile("GENIUS TOOLS Starter.pdf"));
      
      try
      {
         Process.Start(new ProcessStartInfo
         {
            FileName = helpDocument,
            UseShellExecute = true
         });
      }
      catch (Exception ex)
      {
         Logger.Info("Help not found {0}", helpDocument);
         Logger.Debug(ex);
      }
   }

   /// <summary>
   /// Same opening and logging pattern as OpenHelp, but the path comes from GetHelpFile instead of
   /// GetGlobalHelpFile.
   /// </summary>
   private void OpenParameterVar(object sender, RoutedEventArgs e)
   {
      String helpDocument = GTFileUtil.PathCombine(GTAppUtil.GetHelpFile("GARDENOR_Referencecard_parameter_variables.pdf"));
      
      try
      {
         Process.Start(new ProcessStartInfo
         {
            FileName = helpDocument,
            UseShellExecute = true
         });
      }
      catch (Exception ex)
      {
         Logger.Info("Help not found {0}", helpDocument);
         Logger.Debug(ex);
      }
   }
   
   private void OpenReferenceCard(object sender, RoutedEventArgs e)
   {
      String helpDocument = GTFileUtil.PathCombine(GTAppUtil.GetHelpFile("GARDENOR_Referencecard_ProjectConfigurator.pdf"));
      
      try
      {
         Process.Start(new ProcessStartInfo
         {
            FileName = helpDocument,
            UseShellExecute = true
         });
      }
      catch (Exception ex)
      {
         Logger.Info("Help not found {0}", helpDocument);
         Logger.Debug(ex);
      }
     
   }

   /// <summary>
   /// The starter gets the same command line as this process, plus "-gardenor:noSync" when sync is
   /// paused here, so a pause carries over to the starter.
   /// </summary>
   private void OpenStarter(object sender, RoutedEventArgs e)
   {
      Logger.Info("Starting with command {0} and args {1}", GTAppUtil.GetExecutable(GTAppUtil.GetRootDir()), this.AppContext.CmdArgs.CommandArgsToString());
      // pause the sync if paused in configurator
      String synPause = this.AppContext.AppStatus.Contains(GTAppStates.SyncPaused) ?  "-gardenor:noSync" : String.Empty;

      // When sync is not paused synPause is empty, so the arguments end with a single trailing
      // space.
      Process.Start(new ProcessStartInfo(GTAppUtil.GetExecutable(GTAppUtil.GetRootDir()))
      {
         Arguments = this.AppContext.CmdArgs.CommandArgsToString() + " " + synPause,
      });
   }

   private void OpenSupport(object sender, RoutedEventArgs e)
   {
      GTGenericMainViewModel.OpenHelpSystemCmd.Execute(null);
   }

   /// <summary>
   /// Reparses the serialized text and writes it again without an XML declaration, indented and
   /// with each attribute on its own line; the builder is presized to twice the input length.
   /// </summary>
   private static string PrettyXml(string xml)
   {
      var stringBuilder = new StringBuilder(xml.Length * 2);
      XElement element = XElement.Parse(xml);
      var settings = new XmlWriterSettings
      {
         OmitXmlDeclaration = true,
         Indent = true,
         NewLineOnAttributes = true,
         Encoding = Encoding.UTF8
      };

      using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, settings))
      {
         element.Save(xmlWriter);

         xmlWriter.Close();

         return stringBuilder.ToString();
      }
   }

   /// <summary>
   /// Both resources must exist and be doubles; FindResource throws for a missing key and the cast
   /// throws for another type.
   /// </summary>
   private void ResetWindowSize(object sender, RoutedEventArgs e)
   {
      Window mainWindow = GTContextProvider.MainWindow;
      mainWindow.Height = (double)this.FindResource("HeightConfig");
      mainWindow.Width = (double)this.FindResource("WidthConfig");
   }

   /// <summary>
   /// Only an Affirmative answer rebuilds the entities from the database file, drops unsaved
   /// changes, announces the reloaded database and disables the save button.
   /// </summary>
   private void Revert(object sender, RoutedEventArgs e)
   {
      GTMessenger.Send(new GTAskUserMessage("Dialog_ReloadDatabase", "Dialog_ReloadDatabase_DeleteChanges", MessageDialogStyle.AffirmativeAndNegative,
         callback: ret =>
         {
            if (ret != MessageDialogResult.Affirmative)
               return;
            
            IGTDataBase db = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db;
            db.CreateEntities();
            GTMessenger.Send(new GTDatabaseLoaded(db.DatabasePath, true));
            GTMessenger.Send(new GTChangeSaveButtonStatusMessage(false));
         },
         dialogSettings: GTAskUserMessage.OkCancelDialogSettings));
   }

   /// <summary>
   /// Uses the runtime type of the argument, so toSerialize must not be null. The writer emits
   /// UTF-8 without a byte-order mark, so the decoded string starts directly with the XML that
   /// PrettyXml parses.
   /// </summary>
   private static String SerializeObject<T>(T toSerialize)
   {
      XmlSerializer xmlSerializer = new(toSerialize.GetType());

      using (var textWriter = new MemoryStream())
      {
         using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, new XmlWriterSettings { Encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false) }))
         {
            xmlSerializer.Serialize(xmlWriter, toSerialize);
            // The result is read inside the inner using, so the stream holds whatever the writer
            // has written by that point when it is decoded.
            return PrettyXml(Encoding.UTF8.GetString(textWriter.ToArray()));
         }
      }
   }
   
   /// <summary>
   /// Checks exactly the languages whose key matches the value, ignoring case; the double negation
   /// reduces to that plain comparison. A null or unknown value clears every check.
   /// </summary>
   private void SetLangStates(String value)
   {
      foreach (GTLangItem t in GTAbstractGlobals.SelectableLangs)
      {
         t.IsChecked = !Equals(false, String.Equals(t.Key, value, StringComparison.OrdinalIgnoreCase));
      }
   }

   /// <summary>
   /// Only the two known theme names change the checks, and each sets its own entry and clears the
   /// other.
   /// </summary>
   private void SetThemeStates(String value)
   {
      switch (value)
      {
         case "DarkTheme":
            this.LightThemeEntry.IsChecked = false;
            this.DarkThemeEntry.IsChecked = true;
            break;
         case "LightTheme":
            this.DarkThemeEntry.IsChecked = false;
            this.LightThemeEntry.IsChecked = true;
            break;
      }
   }

   /// <summary>
   /// Reads the checkbox state after the click, so a check enters construction mode and an uncheck
   /// leaves it.
   /// </summary>
   private void SwitchToUnderConstruction(object sender, RoutedEventArgs e)
   {
      if (this.UnderConstruction.IsChecked)
         EnterConstructionMode();
      else
         this.LeaveConstructionMode();
   }

   /// <summary>
   /// The dialog starts on the desktop with the suggested file name. Cancelling writes nothing. A
   /// write failure is logged at Debug and its message is shown in the error dialog.
   /// </summary>
   private static void WriteXml(string xml, string xmlFileName, string exportTitle)
   {
      SaveFileDialog saveFileDialog = new()
      {
         Filter = "XML files (*.xml)|*.xml",
         Title = exportTitle,
         FileName = xmlFileName,
         InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) 
      };

      if (saveFileDialog.ShowDialog() != true)
         return;
      try
      {
         File.WriteAllText(saveFileDialog.FileName, xml);
         GTMessenger.Send(new GTAskUserMessage("Global_Success", "Dialog_Export_Success", MessageDialogStyle.Affirmative, dialogSettings: GTAskUserMessage.OkCancelDialogSettings));
      }
      catch (Exception exception)
      {
         Logger.Debug(exception);

         GTMessenger.Send(new GTAskUserMessage("Global_Error", "Dialog_Export_Error", string.Empty, exception.Message, MessageDialogStyle.Affirmative,
            dialogSettings: GTAskUserMessage.OkCancelDialogSettings));
      }
   }
}
