/*
 * A WPF user control that lists the option files of a configuration view model, opens a file or
 * its folder on double-click, and can upload the first file to the main sync server. The
 * constructor builds the data context from the model and the translated title, registers for
 * language-change messages, and weakly listens to the list's CollectionChanged to hide the search
 * grid when the list is empty. That handler is removed both on Unloaded and on Dispose. The open
 * actions check user rights first, and the upload runs only after the user confirms a yes/no
 * dialog.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Database.Model.Templates.System;
using MahApps.Metro.Controls.Dialogs;
using Shared.DApp.Generic;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ValidationContext;
using NLog;
using Shared.AppStatus;
using Shared.DB;
using Shared.i18n;

namespace GARDENOR.Shared.DApp.Generic.UI
{
    public partial class GTConfigUC : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GTConfigUC).ToString());
        private readonly GTConfigUcDataContext _context;
        private readonly GTGenericConfigViewModel _model;
        /// <summary>
        /// Kept as the untranslated key so OnLangChanged can translate it again for the new
        /// language.
        /// </summary>
        private readonly string _titleKey;
        /// <summary>
        /// These contexts are resolved on first use through the properties below; the sync context
        /// alone is resolved as soon as the control is constructed.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        private readonly GTSyncContext _syncContext = GTContextProvider.LazyLoadContext.SyncContext.Value;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        private GTAppContext AppContext => GTContextProvider.AppContext;
        private GTGlobals Globals => _globalsLazy.Value;
        private GTStarterContext StarterContext => _starterContextLazy.Value;
        private GTUserContext UserContext => _userContextLazy.Value;
        private GTValidationContext ValidationContext => _validationContextLazy.Value;

        public GTConfigUC(GTGenericConfigViewModel model, string title, bool canDisableConfig, bool isPrivateConfig = false)
        {
            InitializeComponent();
            _model = model;
            _titleKey = title;
            var translation = GTLangUtil.GetTranslation(title);
            _context = new GTConfigUcDataContext(model, translation, isPrivateConfig);
            // The column settings come from the translated title text, not the key: a title
            // containing '.sldreg' labels the column AddIn, and one containing '.xml' hides it.
            ToolkitColumn.Header = translation.Contains(".sldreg") ? "AddIn" : "Toolkit";

            if (translation.Contains(".xml"))
            {
                ToolkitColumn.Visibility = Visibility.Hidden;
            }

            DataContext = _context;
            DisableConfig.Visibility = canDisableConfig ? Visibility.Visible : Visibility.Hidden;

            GTMessenger.Register<GTLangChangedMessage>(this, OnLangChanged);
            // The subscription is weak, so the list does not keep this control alive;
            // RemoveHandler must pass the same source, event name and handler to detach it.
            WeakEventManager<GTGenericConfigViewModel, NotifyCollectionChangedEventArgs>.AddHandler(_context.List, "CollectionChanged", ChangeVisibility);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveHandler();
            }
        }

        private void ChangeVisibility(object sender, NotifyCollectionChangedEventArgs e)
        {
            // An empty list hides the search grid, and any change that leaves at least one entry
            // shows it again.
            SearchModeConfig.Visibility = _context.List.Count == 0 ? Visibility.Hidden : Visibility.Visible;
        }

        private void CopyFileBackToServer()
        {
            // Only the model's first option file is uploaded.
            var options = _model[0];

            // The folder and file name depend on how the file name ends: 'xml' uses the Inv
            // environment settings, 'sldreg' the Swx ones, and anything else the Creo ones; for
            // example, 'user.sldreg' takes the Swx UserConfigDir and UserConfigSldreg.
            var destFolderOnServer = ValidationContext.SystemEnvHandler.GetSysEnv<IGTInvSystemEnvs>().UserConfigDir;

            if (!options.FullName.EndsWith("xml"))
            {
                destFolderOnServer = options.FullName.EndsWith("sldreg")
                    ? ValidationContext.SystemEnvHandler.GetSysEnv<IGTSwxSystemEnvs>().UserConfigDir
                    : ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>().UserConfigDir;
            }

            var destFileName = ValidationContext.SystemEnvHandler.GetSysEnv<IGTInvSystemEnvs>().UserApplConfig;
            if (!options.FullName.EndsWith("xml"))
            {
                destFileName = options.FullName.EndsWith("sldreg")
                    ? ValidationContext.SystemEnvHandler.GetSysEnv<IGTSwxSystemEnvs>().UserConfigSldreg
                    : ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>().UserConfigPro;
            }

            // Upload only happens while sync is enabled or alerting, and only when the configured
            // folder is rooted at %GARDENOR_ROOT_DIR%; otherwise nothing is copied and no message
            // is shown.
            if ((AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) || AppContext.AppStatus.Contains(GTAppStates.Syncalert)) && destFolderOnServer.StartsWith("%GARDENOR_ROOT_DIR%"))
            {
                try
                {
                    // First throws when no sync server is marked as main; that error, like any
                    // copy failure, ends in the catch and is only logged.
                    var server = _syncContext.GetSyncServer.First(x => x.IsMain);
                    var strDestination = GTFileUtil.PathCombine(server.TxtPath, GTAppUtil.GetAppSystem(), destFolderOnServer.Replace(@"%GARDENOR_ROOT_DIR%\", string.Empty));
                    // Environment variables are expanded on the fully combined path just before
                    // the copy.
                    GTFileUtil.Copy(options.FullName, Environment.ExpandEnvironmentVariables(GTFileUtil.PathCombine(strDestination, destFileName)), true);
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    Logger.Debug(e);
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree starting at the child's parent, so the child itself is never
        /// returned, and yields the nearest ancestor that is both a FrameworkElement and a T; null
        /// input, no match or any exception during the walk gives default.
        /// </summary>
        private static T FindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            try
            {
                if (null == child) return default;

                var value = default(T);
                var parent = VisualTreeHelper.GetParent(child);
                do
                {
                    if (parent is FrameworkElement && parent is T)
                    {
                        value = (T)parent;
                        break;
                    }

                    if (parent is not null)
                    {
                        parent = VisualTreeHelper.GetParent(parent);
                    }
                } while (parent is not null);

                return value;
            }
            catch
            {
                return default;
            }
        }

        private void GTConfigUC_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // After unload, the collection no longer drives the search grid's visibility.
            RemoveHandler();
        }

        private void OnLangChanged(object recipient, GTLangChangedMessage message)
        {
            _context.Title = GTLangUtil.GetTranslation(_titleKey);
        }

        private void OpenFile(object sender, MouseButtonEventArgs e)
        {
            // Rights are read again on every click before the CanOpenConfigs check.
            UserContext.UserRights.ReadRights(false);
            if (!UserContext.UserRights.CanOpenConfigs)
            {
                return;
            }

            // Single clicks return without marking the event handled; only a double-click goes on.
            if (e.ClickCount != 2)
            {
                return;
            }

            // The row's data is taken from the TextBlock that was clicked, so a click whose source
            // is not a TextBlock with data is ignored.
            var process = e.OriginalSource as TextBlock;
            if (process?.DataContext == null)
            {
                return;
            }

            try
            {
                var fileName = ((GTProjectOptionsInfo)process.DataContext).FullName;
                var editor = GTAppUtil.GetConfigEditor();
                // Order of preference: the configured config editor, given the licence server and
                // the quoted file, when it exists and the advanced extension licence is present;
                // otherwise the shell's default app for any file not ending in .sldreg; .sldreg
                // files open in Notepad.
                if (File.Exists(editor) && Globals.HasAdvExtLic)
                {
                    Process.Start(new ProcessStartInfo(editor) { Arguments = @$"-licServer={GTContextProvider.LazyLoadContext.StarterContext.Value.LicenseManager.LicServer} ""{fileName}""" });
                }
                else if (!fileName.EndsWith(".sldreg"))
                {
                    Process.Start(new ProcessStartInfo() { FileName = @"""" + fileName + @"""", UseShellExecute = true });
                }
                else
                {
                    Process.Start(new ProcessStartInfo(Environment.ExpandEnvironmentVariables(@"%windir%\system32\notepad.exe")) { Arguments = @"""" + fileName + @"""" });
                }
            }
            catch (Exception exception)
            {
                Logger.Debug(exception);
                // If the chosen launcher fails, Notepad is tried; if that also fails, the user
                // sees an error dialog.
                try
                {
                    Process.Start(new ProcessStartInfo(Environment.ExpandEnvironmentVariables(@"%windir%\system32\notepad.exe")) { Arguments = @""""
                                                                                                       + ((GTProjectOptionsInfo)process.DataContext).FullName + @"""" });
                }
                catch (Exception ex)
                {
                    Logger.Debug(ex);
                    GTMessenger.Send(
                        new GTAskUserMessage(
                            "Global_Error",
                            "Error_Open_Configfile",
                            MessageDialogStyle.Affirmative,
                            null,
                            GTAskUserMessage.OkCancelDialogSettings));
                }
            }

            // Reached only after an open attempt, because the early returns leave the event
            // unhandled.
            e.Handled = true;
        }

        private void OpenFolder(object sender, MouseButtonEventArgs e)
        {
            // Opens the model's folder through the shell; the sender and event args are unused,
            // which is why OpenFolderMd passes nulls.
            Process.Start(new ProcessStartInfo { FileName = _model.Folder, UseShellExecute = true });
        }

        private void OpenFolderMd(object sender, MouseButtonEventArgs e)
        {
            UserContext.UserRights.ReadRights(false);
            if (!UserContext.UserRights.CanOpenConfigs)
            {
                return;
            }

            if (e.ClickCount != 2)
            {
                return;
            }

            OpenFolder(null, null);
        }

        private void RemoveHandler()
        {
            WeakEventManager<GTGenericConfigViewModel, NotifyCollectionChangedEventArgs>.RemoveHandler(_context.List, "CollectionChanged", ChangeVisibility);
        }

        private void SearchModeConfig_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel event is swallowed here and a copy is raised on the nearest enclosing
            // ScrollViewer, so the wheel scrolls the outer view rather than the grid.
            var eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = e.Source
            };
            e.Handled = true;
            FindParent<ScrollViewer>(this)?.RaiseEvent(eventArgs);
        }

        private void SearchModeConfigPros_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) //Deselect cell when selection changed
        {
            Cpros.UnselectAllCells();
        }

        private void UploadPrivateConfig(object sender, RoutedEventArgs e)
        {
            // The upload runs from the dialog callback and only on an Affirmative answer; any
            // other answer does nothing.
            GTMessenger.Send(new GTAskUserMessage(
                "Save_Local_Personal_Config",
                "Save_Local_Personal_Config_Detail",
                MessageDialogStyle.AffirmativeAndNegative,
                ret =>
                {
                    if (ret == MessageDialogResult.Affirmative)
                    {
                        CopyFileBackToServer();
                    }
                },
                GTAskUserMessage.YesNoDialogSettings));
        }
    }
}
